/*
 * Lets a module toggle its watchdog, report its current action and stop it.
 */
namespace Quarerio.Public.TK_16L {
    public interface ITK16_L_WatchDog {
        void ToggleWatchDog();
        void SetCurrentAction ( string message );
        void StopWatchdog();
    }
}
