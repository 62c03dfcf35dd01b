using System;
using System.IO.Ports;

using Quarerio.Public.SerialPorts;

namespace Quarerio.Public.TK_16L {
    #region Provider Event and delegates
    /// <summary>
    /// Интерфейс-рэспондер - событие "Соединие установлено" 
    /// </summary>
    /// <param name="servername">Имя сервера принявшего соединение, null в случае COM порта</param>
    public delegate void ServerConnectDisconnect ( string servername );

    /// <summary>
    /// Интерфейс-рэспондер - событие "Данные запрашиваются начался обмен"
    /// </summary>
    /// <param name="servername">Имя сервера с которым соединилось KDSM, null в случае COM порта</param>
    public delegate void ServerDataRequestReceived ( string servername );

    #endregion

    #region Provider interface definition
    public interface ITK16_L_KDSM_Serial_Port_Thread_Support {
      /// <summary>
      /// unSubscribe is an out parameter, so every implementation must assign it on each call.
      /// </summary>
      void Work ( IClient_Serial_Port_Interface port, object id, bool connected, ITK16_L_WatchDog watchDog, out bool unSubscribe );
    }

    /// <summary>
    /// Интерфейс для рэспондера сервера
    /// </summary>
    public interface ITK16_L_KDSM_Server_Protocol_Callback {
      /// <summary>
      /// The overloads add serverName, then moduleType; this one carries neither.
      /// </summary>
      void CommandFromDevice ( Priority priority, BufferMode bufferMode, ModuleCommands[] commands );

      void CommandFromDevice ( string serverName, Priority priority, BufferMode bufferMode, ModuleCommands[] commands );

      void CommandFromDevice ( string serverName, UInt16 moduleType, Priority priority, BufferMode bufferMode, ModuleCommands[] commands );

      void GetServers ( out string[] serversName );

      /// <summary>
      /// Nullable out lets the callee report that no correction time is available.
      /// </summary>
      void GetTimeForCorrect ( out DateTime? timeForCorrect );
      //создать и зарегистрировать объект TK16Watchdog для модуля
      //возвращает false - если объекта создать не получилось
      bool StartModuleWatchDog ( out ITK16_L_WatchDog wd, string WdName, uint RefreshPeriod );

      void CorrectTimeMeter ( string pointName, int meterType, string meterNumber, double shiftTime );

      /// <summary>
      /// Same as CorrectTimeMeter but also carries eventDt with the shift.
      /// </summary>
      void CorrectTimeMeter2 ( string pointName, int meterType, string meterNumber, double shiftTime, DateTime eventDt );

      void SetMeterLinkState ( string pointName, int meterType, string meterNumber, bool meterOnLine );

      /// <summary>
      /// Запустить процесс распределения команд для модулей
      /// </summary>
      void Parameterize ();

      string GetModuleCachArchive ( UInt16 ModuleType );

      string GetSettingsArchive ();
    }

    #endregion

	/// <summary>
	/// Numbers are fixed; the Subscribe comments below refer to line types by these values (1
	/// RS232, 3 IP485, 4 TCP/IP).
	/// </summary>
	public enum eTK16L_Serial_Line_Type {
		 /// <summary>0
		 /// Неизвестный link
		 /// </summary>
		 slt_Unknown = 0, 
		 /// <summary>1
		 /// последовательный RS232 (последовательный порт COM1)
		 /// </summary>
		 slt_RS232 = 1,//последовательный RS232 (последовательный порт COM1)
		 /// <summary>2
		 /// последовательный RS485 (последовательный порт COM2,COM3…)
		 /// </summary>
		 slt_RS485 = 2,//последовательный RS485 (последовательный порт COM2,COM3…)
		 /// <summary>3
		 /// контроллер последовательного порта TK-16l RS485-контроллер, подключен к т/ф линии через GSM-телефон(порт IРм485)
		 /// </summary>
		 slt_IP485 = 3,//контроллер последовательного порта TK-16l RS485-контроллер, подключен к т/ф линии через GSM-телефон (порт IРм485)
		 /// <summary>4
		 /// канал TCP/IP (ТСР COM порт)
		 /// </summary>
		 slt_TCPIP = 4,//канал TCP/IP (ТСР COM порт)
		 /// <summary>5
		 /// external logic channel to TK16L INT_PLC
		 /// </summary>
		 slt_INT_PLC = 5

	}
    #region Shared Kernel Interface
    public enum BufferMode {None, Buffer, Save}
    /// <summary>
    /// Good 192 is 0xC0 and Bad 64 is 0x40; None is 0.
    /// </summary>
    public enum Quality {None=0, Good=192, Bad=64}
    /// <summary>
    /// Both fields are array references, so copying the struct shares the same bytes.
    /// </summary>
    public struct ModuleCommands{
      public byte[] DeviceID;
      public byte[] Command;
    }
    /// <summary>
    /// Value is a boxed object; Type says how the receiver should read it.
    /// </summary>
    public struct Item
    {
      public string ItemID;
      public TypeCode Type;
      public object Value;
      public Quality Quality;
      public DateTime DateTime;
    }
    /// <summary>
    /// Ordered by number from Idle 0 to TimeCritical 6, so comparisons by value follow importance.
    /// </summary>
    public enum Priority
    {
      /// <summary>
      /// Не очень важное
      /// </summary>
      Idle=0,
      Lowest=1,
      Lower=2,
      Normal=3,
      Higher=4,
      Highest=5,
      /// <summary>
      /// Важное
      /// </summary>
      TimeCritical=6
    }
    #endregion

    #region Script Interface
    public interface ITK16LScriptModule
    {
      void Refresh(string[] itemIDs, ITK16_L_WatchDog watchdog);
      void Write(Item[] items, ITK16_L_WatchDog watchdog);
      void Command(string cmnd, Priority priority, ITK16_L_WatchDog watchdog);
    }

    public interface ITK16LScriptKernel
    {
      bool IsEnabled();
      bool IsConnected();
      void SynchronizeItems(Item[] items);
      void AddItems(Item[] items);
      void DeleteItems(string rootItemID);
      void OnDataChange(Item[] items);
      void OnCommand(string cmnd, Priority priority);
    }
    #endregion

    #region Networking interface
    /// <summary>
    /// Интерфейс модуля ответчик
    /// </summary>
    public interface ITK16_L_KDSM_Server_Protocol_Support {
      /// <summary>
      /// Инициализация прибора по ID
      /// </summary>
      void OnInitializeDevice(string serverName, byte[] deviceID, byte[] initializationData, out ErrorCode result, out byte[] initializationAnswer, ITK16_L_WatchDog watchdog);

      /// <summary>
      /// Деинициализация прибора по ID
      /// </summary>
      void OnDenitializeDevice(string serverName, byte[] deviceID, out ErrorCode result, ITK16_L_WatchDog watchdog);

      /// <summary>
      /// descriptResult is out and must be assigned before returning, even when descript is empty.
      /// </summary>
      void OnSynchronizeDescription(string serverName, SynchronizeDescription[] descript, out SynchronizeDescriptionResult[] descriptResult, ITK16_L_WatchDog watchdog);

      /// <summary>
      /// All three state values are out and must be set by every implementation.
      /// </summary>
      void OnRequestModulesState(string serverName, out string version, out uint size, out Module_State2 state, ITK16_L_WatchDog watchdog);

      void OnRequestInitializedDevice(string serverName, out ModuleInitialized[] initialized, ITK16_L_WatchDog watchdog);

      void OnDeviceTransaction(string serverName, byte[] deviceID, byte[] Command, out ErrorCode ErrorCode, out byte[] Answer, ITK16_L_WatchDog watchdog);

      void OnDeviceCommand(string serverName, byte[] deviceID, byte[] Command, out ErrorCode ErrorCode, ITK16_L_WatchDog watchdog);
    }
    #endregion

	/// <summary>
	/// Local access picks a port by line type and number; remote access uses IP address, TCP port
	/// and line_number instead.
	/// </summary>
	public interface ITK16_L_Kernel_Serial_Ports_Functions {
    // Serial Line_Type = 1 def RS232
		bool Subscribe_Local_Serial_Port_Access(ITK16_L_KDSM_Serial_Port_Thread_Support handler, object id, int WatchDogRefreshPeriod, eTK16L_Serial_Line_Type line, int number,
			int Bound, int DataBits, StopBits stopB, Parity port_parity);

    //  Serial Line_Type = 3 def IP485 =4-TCP/IP
    bool Subscribe_Remote_Serial_Port_Access(ITK16_L_KDSM_Serial_Port_Thread_Support handler, object id, int WatchDogRefreshPeriod, 
      string IP_address, int tcp_Port, byte line_number, int Bound, int DataBits, StopBits stopB, Parity port_parity);

		/// <summary>
		/// Takes both handler and id, so pass the same pair used when subscribing.
		/// </summary>
		bool UnSubscribe_From_Serial_Port_Access(ITK16_L_KDSM_Serial_Port_Thread_Support handler, object id);
    // Serial Line_Type = 1 def RS232
		ISynchronizeSerialPort Access_Local_Serial_Port_Interface( eTK16L_Serial_Line_Type line, int number);

    /// <summary>
    /// Like Subscribe_Remote_Serial_Port_Access, but the line type is passed explicitly.
    /// </summary>
    bool Subscribe_Remote_Serial_Port_Access2(ITK16_L_KDSM_Serial_Port_Thread_Support handler, object id, int WatchDogRefreshPeriod, 
      eTK16L_Serial_Line_Type line,
      string IP_address, int tcp_Port, byte line_number, int Bound, int DataBits, StopBits stopB, Parity port_parity);
	}
}

namespace Quarerio.Public {
    /// <summary>
    /// Shared kernel-module invironment
    /// </summary>
    public enum SychronizeDescriptionOperation2{Initialization, DeInitialization}
    public enum Module_State2 {Stoped, Running}
    public struct ModuleInitialized{
      public byte[] DeviceID;
      public UInt32 InitCRC;      
    }
    public struct SynchronizeDescription{
      public byte[] DeviceID;
      public byte[] InitializeData;
    }
    /// <summary>
    /// Operation says whether Result belongs to initialization or deinitialization of DeviceID.
    /// </summary>
    public struct SynchronizeDescriptionResult{
      public byte[] DeviceID;
      public SychronizeDescriptionOperation2 Operation;
      public ErrorCode Result;
      public byte[] AdditionalData;
    }
}
