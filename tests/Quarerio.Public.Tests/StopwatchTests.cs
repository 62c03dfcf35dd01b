/*
 * Tests of the Stopwatch type visible in this namespace, whose ElapsedMilliseconds is uint.
 * System.Diagnostics is not imported, so it is not that library's Stopwatch. The timing checks
 * rely on Thread.Sleep and are bounds: the lower bound is 5 ms under the sleep to allow for timer
 * granularity, and the upper bound is wide to allow for slow machines.
 */
using System.Threading;
using Xunit;

namespace Quarerio.Public.Tests {
    /// <summary>
    /// Job 4: Stopwatch; timings are checked as bounds
    /// </summary>
    public class StopwatchTests {
        [Fact]
        public void Elapsed_grows_while_running_holds_after_Stop_and_adds_up() {
            Stopwatch watch = Stopwatch.StartNew();
            Assert.True(watch.IsRunning);
            Thread.Sleep(60);
            watch.Stop();
            uint first = watch.ElapsedMilliseconds;
            Assert.False(watch.IsRunning);
            Assert.InRange(first, 55u, 10000u);

            Thread.Sleep(30);
            // A stopped watch keeps its elapsed time while further time passes.
            Assert.Equal(first, watch.ElapsedMilliseconds);

            watch.Start();
            Thread.Sleep(60);
            // Start after Stop adds the new interval to the earlier one instead of starting again
            // from zero.
            Assert.InRange(watch.ElapsedMilliseconds, first + 55, first + 10000);
        }

        [Fact]
        public void Reset_gives_0_and_Restart_measures_from_now() {
            Stopwatch watch = Stopwatch.StartNew();
            Thread.Sleep(100);
            uint before = watch.ElapsedMilliseconds;

            watch.Restart();
            Assert.True(watch.IsRunning);
            // Restart measures again from zero and keeps running, so the reading is below the time
            // taken before the restart.
            Assert.InRange(watch.ElapsedMilliseconds, 0u, before - 1);

            watch.Reset();
            Assert.False(watch.IsRunning);
            // Reset both stops the watch and sets the elapsed time to 0.
            Assert.Equal(0u, watch.ElapsedMilliseconds);
        }
    }
}
