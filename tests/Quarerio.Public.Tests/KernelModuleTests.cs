using System.Reflection;
using Quarerio.Public.TK_16L;
using Xunit;

namespace Quarerio.Public.Tests {
    /// <summary>
    /// Job 9: kernel device-support module base
    /// </summary>
    public class KernelModuleTests {
        /// <summary>
        /// Module as a module author derives it
        /// </summary>
        private class CounterModule : TK16_L_Kernel_Device_Support_Module {
            /// <summary>
            /// Counts the DoWork calls so the test can see each call reach the override.
            /// </summary>
            public int Works;

            public override void DoWork(ITK16_L_WatchDog watchdog) {
                Works++;
            }
        }

        /// <summary>
        /// Stands for the kernel's objects that are handed in; no call reaches it
        /// </summary>
        public class KernelObject : DispatchProxy {
            /// <summary>
            /// Any member called on a proxy throws NotSupportedException carrying the method name.
            /// Init must therefore only store the kernel objects, because calling into them would
            /// make the test fail.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) {
                throw new System.NotSupportedException(targetMethod.Name);
            }
        }

        [Fact]
        public void Kernel_inits_drives_and_closes_a_module() {
            // DispatchProxy.Create makes an object that implements the interface and routes every
            // call to KernelObject.Invoke.
            ITK16_L_Kernel_Serial_Ports_Functions kernel = DispatchProxy.Create<ITK16_L_Kernel_Serial_Ports_Functions, KernelObject>();
            ITK16_L_KDSM_Server_Protocol_Callback callback = DispatchProxy.Create<ITK16_L_KDSM_Server_Protocol_Callback, KernelObject>();
            TK16_L_Kernel_Device_Support_Module module = new CounterModule();

            ITK16_L_KDSM_Server_Protocol_Support networkCommands;
            // The out parameter is expected to be null, since CounterModule provides no server
            // protocol support. The last argument is null.
            module.Init(kernel, out networkCommands, callback, "init", "archive", null);
            // A null watchdog is accepted here because CounterModule never reads it.
            module.DoWork(null);
            module.DoWork(null);

            Assert.Null(networkCommands);
            Assert.Same(kernel, module._kernelInterface);
            Assert.Same(callback, module._serverCallback);
            Assert.Equal("init", module._initializationDataDirectory);
            Assert.Equal("archive", module._archiveDataDirectory);
            Assert.Equal(2, ((CounterModule) module).Works);
            Assert.Equal(0, module.ModuleType());
            Assert.Equal("", module.FileDescription());

            // After Close the kernel interface field is null again.
            module.Close();
            Assert.Null(module._kernelInterface);
        }
    }
}
