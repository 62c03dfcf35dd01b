/*
 * Base for a device support module whose members are all virtual for subclasses to override. Init
 * stores the kernel serial port functions, the server callback and two directory paths in public
 * fields for later use. The base does nothing in DoWork, exposes no network command interface, and
 * reports module type 0 with an empty description.
 */
using System;

namespace Quarerio.Public.TK_16L {
  public class TK16_L_Kernel_Device_Support_Module {
    public ITK16_L_Kernel_Serial_Ports_Functions _kernelInterface;
    public string _initializationDataDirectory;
    public string _archiveDataDirectory;
    //рэспондер
    //сервер - соединение установлено
    public ServerConnectDisconnect OnConnect;

    //рэспондер
    //сервер - соединение разорвано
    public ServerConnectDisconnect OnDisconnect;

    //рэспондер
    //Настало время запросить данные
    public ServerDataRequestReceived OnStartSendData;

    //рэспондер
    //Прекращен процесс обмена
    public ServerDataRequestReceived OnStopSendData;

    //интерфейс вызова из модуля. данные, полученные от прибора будут отправлены
    //в КДСМ
    public ITK16_L_KDSM_Server_Protocol_Callback _serverCallback;

    public virtual void
      Init(ITK16_L_Kernel_Serial_Ports_Functions kernelInterface,
      out ITK16_L_KDSM_Server_Protocol_Support networkCommandsInterface,
      ITK16_L_KDSM_Server_Protocol_Callback serverCallback, string initializationDataDirectory,
          string archiveDataDirectory, ITK16_L_WatchDog watchdog) {
      _kernelInterface = kernelInterface;
      // An out parameter must be assigned; null here means no network command handling, so an
      // override that supports it must set its own.
      networkCommandsInterface = null;
      _serverCallback = serverCallback;
      _initializationDataDirectory = initializationDataDirectory;
      _archiveDataDirectory = archiveDataDirectory;
    }

    public virtual void DoWork(ITK16_L_WatchDog watchdog) {
    }

    public virtual void Close() {
      // Only the kernel interface is cleared; the callback, events and directory fields keep their
      // values.
      _kernelInterface = null;
    }

    public virtual UInt16 ModuleType() {
      return 0x0000;
    }

    public virtual string FileDescription() {
      return string.Empty;
    }

  }
}
