using System;
using System.IO;
using System.Runtime.InteropServices;
using Quarerio.Public.Exceptions;


namespace Quarerio.Public
{
    /// <summary>
    /// Аналог System.IO.FileStream.
    /// </summary>
    public class PrvFileStream : Stream
    {
        /// <summary> Неверный дескриптор объекта. </summary>
        private const int _invalidHandle = -1;
        /// <summary> Фиктивный дескриптор объекта. Испльзуется при симуляции файлового ввода-вывода. </summary>
        private const int _simulateHandle = 1;
        /// <summary> Максимально допустимый размер буфера. </summary>
        private const int BufferSize = 4096;
        /// <summary> Длина открытого файла. </summary>
        private long _length = 0;
        /// <summary> Позиция в открытом файле. </summary>
        private long _position = 0;

        #region API

        #region CreateFile

        /// <summary>
        /// Нативый метод создания или получения дескриптора файла, в соответствии с платформой CE.
        /// </summary>
        /// <param name="lpFileName">Имя создаваемого или открываемого файла.</param>
        /// <param name="dwDesiredAccess">Режим доступа к файлу.</param>
        /// <param name="dwShareMode">Режим доступа для открытого файла.</param>
        /// <param name="lpSecurityAttributes">Атрибуты безопасности.</param>
        /// <param name="dwCreationDisposition">Действия для файла, который существует или не существует.</param>
        /// <param name="dwFlagsAndAttributes">Атрибуты файла.</param>
        /// <param name="hTemplateFile">Дескриптор файла шаблона, из которого копируются расширенные атрибуты.</param>
        /// <returns>Дескриптор указанного файла.</returns>
        [DllImport("coredll.dll", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern int CreateFileCE(
            string lpFileName,
            uint dwDesiredAccess,
            uint dwShareMode,
            int lpSecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            int hTemplateFile);


        /// <summary>
        /// Нативый метод создания или получения дескриптора файла, в соответствии с платформой WIN.
        /// </summary>
        /// <param name="lpFileName">Имя создаваемого или открываемого файла.</param>
        /// <param name="dwDesiredAccess">Режим доступа к файлу.</param>
        /// <param name="dwShareMode">Режим доступа для открытого файла.</param>
        /// <param name="lpSecurityAttributes">Атрибуты безопасности.</param>
        /// <param name="dwCreationDisposition">Действия для файла, который существует или не существует.</param>
        /// <param name="dwFlagsAndAttributes">Атрибуты файла.</param>
        /// <param name="hTemplateFile">Дескриптор файла шаблона, из которого копируются расширенные атрибуты.</param>
        /// <returns>Дескриптор указанного файла.</returns>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern int CreateFileWIN(
            string lpFileName,
            uint dwDesiredAccess,
            uint dwShareMode,
            int lpSecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            int hTemplateFile);
        #endregion

        #region WriteFile

        /// <summary> Метод записывает данные в файл (CE). </summary>
        /// <param name="hFile">Дескриптор файла.</param>
        /// <param name="lpBuffer">Данные, которые записываются в файл.</param>
        /// <param name="nNumberOfBytesToWrite">Количество записываемых байтов.</param>
        /// <param name="lpNumberOfBytesWritten">Количество записанных байтов.</param>
        /// <param name="lpOverlapped">Указатель на структуру OVERLAPPED.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("coredll.dll", EntryPoint = "WriteFile", SetLastError = true)]
		private static extern bool WriteFileCE(
			IntPtr hFile,
			[In] byte[] lpBuffer,
			int nNumberOfBytesToWrite,
			ref int lpNumberOfBytesWritten,
			IntPtr lpOverlapped);

        /// <summary> Метод записывает данные в файл (CE). </summary>
        /// <param name="hFile">Дескриптор файла.</param>
        /// <param name="lpBuffer">Данные, которые записываются в файл.</param>
        /// <param name="nNumberOfBytesToWrite">Количество записываемых байтов.</param>
        /// <param name="lpNumberOfBytesWritten">Количество записанных байтов.</param>
        /// <param name="lpOverlapped">Указатель на структуру OVERLAPPED.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("coredll.dll", EntryPoint = "WriteFile", SetLastError = true)]
		private static extern bool WriteFileCE(
			IntPtr hFile,
			IntPtr lpBuffer,
			int nNumberOfBytesToWrite,
			ref int lpNumberOfBytesWritten,
			IntPtr lpOverlapped);

        /// <summary> Метод записывает данные в файл (WIN). </summary>
        /// <param name="hFile">Дескриптор файла.</param>
        /// <param name="lpBuffer">Данные, которые записываются в файл.</param>
        /// <param name="nNumberOfBytesToWrite">Количество записываемых байтов.</param>
        /// <param name="lpNumberOfBytesWritten">Количество записанных байтов.</param>
        /// <param name="lpOverlapped">Указатель на структуру OVERLAPPED.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
		private static extern bool WriteFileWIN(
			IntPtr hFile,
			[In] byte[] lpBuffer,
			int nNumberOfBytesToWrite,
			ref int lpNumberOfBytesWritten,
			IntPtr lpOverlapped);

        /// <summary> Метод записывает данные в файл (WIN). </summary>
        /// <param name="hFile">Дескриптор файла.</param>
        /// <param name="lpBuffer">Данные, которые записываются в файл.</param>
        /// <param name="nNumberOfBytesToWrite">Количество записываемых байтов.</param>
        /// <param name="lpNumberOfBytesWritten">Количество записанных байтов.</param>
        /// <param name="lpOverlapped">Указатель на структуру OVERLAPPED.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
		private static extern bool WriteFileWIN(
			IntPtr hFile,
			IntPtr lpBuffer,
			int nNumberOfBytesToWrite,
			ref int lpNumberOfBytesWritten,
			IntPtr lpOverlapped);
		#endregion

        #region ReadFile

        /// <summary> Метод читает данные из файла (CE). </summary>
        /// <param name="hFile">Дескриптор файла.</param>
        /// <param name="lpBuffer">Данные, которые читаются из файла.</param>
        /// <param name="nNumberOfBytesToRead">Количество читаемых байтов.</param>
        /// <param name="lpNumberOfBytesRead">Количество прочитанных байтов.</param>
        /// <param name="lpOverlapped">Указатель на структуру OVERLAPPED.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("coredll.dll", EntryPoint = "ReadFile", SetLastError = true)]
		private static extern bool ReadFileCE(
			IntPtr hFile,
			[Out] byte[] lpBuffer,
			int nNumberOfBytesToRead,
			ref int lpNumberOfBytesRead,
			IntPtr lpOverlapped);

        /// <summary> Метод читает данные из файла (CE). </summary>
        /// <param name="hFile">Дескриптор файла.</param>
        /// <param name="lpBuffer">Данные, которые читаются из файла.</param>
        /// <param name="nNumberOfBytesToRead">Количество читаемых байтов.</param>
        /// <param name="lpNumberOfBytesRead">Количество прочитанных байтов.</param>
        /// <param name="lpOverlapped">Указатель на структуру OVERLAPPED.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("coredll.dll", EntryPoint = "ReadFile", SetLastError = true)]
		private static extern bool ReadFileCE(
			IntPtr hFile,
			IntPtr lpBuffer,
			int nNumberOfBytesToRead,
			ref int lpNumberOfBytesRead,
			IntPtr lpOverlapped);

        /// <summary> Метод читает данные из файла (WIN). </summary>
        /// <param name="hFile">Дескриптор файла.</param>
        /// <param name="lpBuffer">Данные, которые читаются из файла.</param>
        /// <param name="nNumberOfBytesToRead">Количество читаемых байтов.</param>
        /// <param name="lpNumberOfBytesRead">Количество прочитанных байтов.</param>
        /// <param name="lpOverlapped">Указатель на структуру OVERLAPPED.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
		private static extern bool ReadFileWIN(
			IntPtr hFile,
			[Out] byte[] lpBuffer,
			int nNumberOfBytesToRead,
			ref int lpNumberOfBytesRead,
			IntPtr lpOverlapped);

        /// <summary> Метод читает данные из файла (WIN). </summary>
        /// <param name="hFile">Дескриптор файла.</param>
        /// <param name="lpBuffer">Данные, которые читаются из файла.</param>
        /// <param name="nNumberOfBytesToRead">Количество читаемых байтов.</param>
        /// <param name="lpNumberOfBytesRead">Количество прочитанных байтов.</param>
        /// <param name="lpOverlapped">Указатель на структуру OVERLAPPED.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
		private static extern bool ReadFileWIN(
			IntPtr hFile,
			IntPtr lpBuffer,
			int nNumberOfBytesToRead,
			ref int lpNumberOfBytesRead,
			IntPtr lpOverlapped);
        #endregion

        #region CloseHandle

        /// <summary> Метод закрывает открытый объект (CE). </summary>
        /// <param name="hObject">Дескриптор открытого объекта.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("coredll.dll", EntryPoint = "CloseHandle", SetLastError = true)]
		private static extern bool CloseHandleCE(
			IntPtr hObject);

        /// <summary> Метод закрывает открытый объект (WIN). </summary>
        /// <param name="hObject">Дескриптор открытого объекта.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
		private static extern bool CloseHandleWIN(
			IntPtr hObject);
        #endregion

        #region SetFilePointer

        /// <summary> Метод устанавливает указатель файла (CE). </summary>
        /// <param name="hFile">Файловый дескриптор.</param>
        /// <param name="lDistanceToMove">Количество байтов перемещения.</param>
        /// <param name="lpDistanceToMoveHigh">Указатель на старшее значение 64 разрядного</param>
        /// <param name="dwMoveMethod">Указывает, откуда начинается перемещение.</param>
        /// <returns></returns>
		[DllImport("coredll.dll", EntryPoint = "SetFilePointer", SetLastError = true)]
		private static extern Int32 SetFilePointerCE(
			IntPtr hFile,
			Int32 lDistanceToMove,
			IntPtr lpDistanceToMoveHigh,
			UInt32 dwMoveMethod);

        /// <summary> Метод устанавливает указатель файла (WIN). </summary>
        /// <param name="hFile">Файловый дескриптор.</param>
        /// <param name="lDistanceToMove">Количество байтов перемещения.</param>
        /// <param name="lpDistanceToMoveHigh">Указатель на старшее значение 64 разрядного</param>
        /// <param name="dwMoveMethod">Указывает, откуда начинается перемещение.</param>
        /// <returns></returns>
		[DllImport("kernel32.dll", EntryPoint = "SetFilePointer", SetLastError = true)]
		private static extern Int32 SetFilePointerWIN(
			IntPtr hFile,
			Int32 lDistanceToMove,
			IntPtr lpDistanceToMoveHigh,
			UInt32 dwMoveMethod);
        #endregion
        
        #region GetFileSize

        /// <summary> Метод возвращает размер указанного файла (CE). </summary>
        /// <param name="hFile">Файловый дескриптор.</param>
        /// <param name="lpFileSizeHigh">Указатель на переменную, в которой сохраняется старшее разрядное двойное слово.</param>
        /// <returns>Если функция завершается успешно, возвращаемое значение - это младшее слово размера файла, и если lpFileSizeHigh не NULL, функция помещает старшее разрядное двойное слово размера файла в переменную, на которую указывает lpFileSizeHigh. </returns>
		[DllImport("coredll.dll", EntryPoint = "GetFileSize", SetLastError = true)]
		private static extern int GetFileSizeCE(
			IntPtr hFile,
			ref int lpFileSizeHigh);

        /// <summary> Метод возвращает размер указанного файла (WIN). </summary>
        /// <param name="hFile">Файловый дескриптор.</param>
        /// <param name="lpFileSizeHigh">Указатель на переменную, в которой сохраняется старшее разрядное двойное слово.</param>
        /// <returns>Если функция завершается успешно, возвращаемое значение - это младшее слово размера файла, и если lpFileSizeHigh не NULL, функция помещает старшее разрядное двойное слово размера файла в переменную, на которую указывает lpFileSizeHigh. </returns>
		[DllImport("kernel32.dll", EntryPoint = "GetFileSize", SetLastError = true)]
		private static extern int GetFileSizeWIN(
			IntPtr hFile,
			ref int lpFileSizeHigh);
        #endregion

        #region FlushFileBuffers

        /// <summary> Метод очищает буфера для открытого файла (CE). </summary>
        /// <param name="hFile">Файловый дескриптор. </param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("coredll.dll", EntryPoint = "FlushFileBuffers", SetLastError = true)]
		private static extern bool FlushFileBuffersCE(
			IntPtr hFile);

        /// <summary> Метод очищает буфера для открытого файла (WIN). </summary>
        /// <param name="hFile">Файловый дескриптор. </param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("kernel32.dll", EntryPoint = "FlushFileBuffers", SetLastError = true)]
		private static extern bool FlushFileBuffersWIN(
			IntPtr hFile);
        #endregion

        #region SetEndOfFile

        /// <summary> Метод перемещает указатель файла на текущей позиции в текущую позицию для этого файла (CE). </summary>
        /// <param name="hFile">Файловый дескриптор.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("coredll.dll", EntryPoint = "SetEndOfFile", SetLastError = true)]
		private static extern bool SetEndOfFileCE(
			IntPtr hFile);

        /// <summary> Метод перемещает указатель файла на текущей позиции в текущую позицию для этого файла (WIN). </summary>
        /// <param name="hFile">Файловый дескриптор.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
		[DllImport("kernel32.dll", EntryPoint = "SetEndOfFile", SetLastError = true)]
		private static extern bool SetEndOfFileWIN(
			IntPtr hFile);
        #endregion
        
        #region GetFileAttributes

        /// <summary> Метод получает атрибуты файла или каталога (CE). </summary>
        /// <param name="lpFileName">Имя файла или каталога.</param>
        /// <returns>В случае успеха - атрибут файла или каталога, в случае неудачи - 0xFFFFFFFF.</returns>
		[DllImport("coredll.dll", EntryPoint = "GetFileAttributes", SetLastError = true)]
		private static extern uint GetFileAttributesCE(
			string lpFileName);

        /// <summary> Метод получает атрибуты файла или каталога (WIN). </summary>
        /// <param name="lpFileName">Имя файла или каталога.</param>
        /// <returns>В случае успеха - атрибут файла или каталога, в случае неудачи - 0xFFFFFFFF.</returns>
		[DllImport("kernel32.dll", EntryPoint = "GetFileAttributes", SetLastError = true)]
		private static extern uint GetFileAttributesWIN(
			string lpFileName);
        #endregion

        #region SetFileAttributes
        /// <summary>
        /// Устанавливает значение атрибутов конкретного файла (CE).
        /// </summary>
        /// <param name="lpFileName">Имя файла</param>
        /// <param name="dwFileAttributes">Атрибуты файла</param>
        /// <returns></returns>
        [DllImport("coredll.dll", EntryPoint = "SetFileAttributes", SetLastError = true)]
        private static extern bool SetFileAttributesCE(
            string lpFileName,
            uint dwFileAttributes);

        /// <summary>
        /// Устанавливает значение атрибутов конкретного файла (WIN).
        /// </summary>
        /// <param name="lpFileName">Имя файла</param>
        /// <param name="dwFileAttributes">Атрибуты файла</param>
        /// <returns></returns>
        [DllImport("kernel32.dll", EntryPoint = "SetFileAttributes", SetLastError = true)]
        private static extern bool SetFileAttributesWIN(
            string lpFileName,
            uint dwFileAttributes);
        #endregion

        #endregion

        /// <summary>
        /// IntPtr.Zero means no file is open; CheckHandle and Close rely on that.
        /// </summary>
        private IntPtr _hFile = IntPtr.Zero; // Файловый дескриптор.
        private string _fileName = String.Empty; // Имя файла.
        /// <summary>
        /// This holds Read and Write bits only, never All, because CreateFile reduces All before
        /// storing it.
        /// </summary>
        private FileAccessEx _access; // Режим доступа к открытому файлу.

        /// <summary> Конструктор. </summary>
        public PrvFileStream()
        {
        }

        /// <summary> Конструктор. </summary>
        /// <param name="fileName">Имя открываемого файла.</param>
        /// <param name="mode">Действия для файла, который существует или не существует.</param>
        /// <param name="access">Режим доступа к файлу.</param>
        /// <param name="share">Режим доступа для открытого файла.</param>
		public PrvFileStream(string fileName, FileModeEx mode, FileAccessEx access, FileShareEx share)
        {
            // The file is opened immediately, so this constructor throws if the open or the size
            // query fails.
            CreateFile(fileName, mode, access, share);
        }

        /// <summary> Конструктор. </summary>
        /// <param name="fileName">Имя открываемого файла.</param>
        /// <param name="access">Режим доступа к файлу.</param>
        public PrvFileStream(string fileName, FileAccessEx access)
        {
            // Read access opens an existing file for shared reading; other access opens or creates
            // the file for exclusive use.
            CreateFile(fileName, access);
        }

        /// <summary>
        /// Метод создает (открывает) файл.
        /// </summary>
        /// <param name="fileName">Имя создаваемого (открываемого) файла.</param>
        /// <param name="access">Режим доступа к файлу.</param>
        public void CreateFile(string fileName, FileAccessEx access)
        {
            // Read-only access opens only an existing file and lets others read it; any other
            // access creates the file if it is missing and shares it with no one.
            if (access == FileAccessEx.Read)
                CreateFile(fileName, FileModeEx.OpenExisting, access, FileShareEx.Read);
            else
                CreateFile(fileName, FileModeEx.OpenAlways, access, FileShareEx.None);
        }

        /// <summary>
        /// Метод создает (открывает) файл.
        /// </summary>
        /// <param name="fileName">Имя создаваемого (открываемого) файла.</param>
        /// <param name="mode">Действия для файла, который существует или не существует.</param>
        /// <param name="access">Режим доступа к файлу.</param>
        /// <param name="share">Режим доступа для открытого файла.</param>
        public void CreateFile(string fileName, FileModeEx mode, FileAccessEx access, FileShareEx share)
        {
            // All is reduced to Read | Write before the native call and before it is stored in
            // _access, so the bit tests in CanRead and CanWrite see both bits.
            if (access == FileAccessEx.All)
            {
                access = FileAccessEx.Read | FileAccessEx.Write;
            }

            // Every handle is opened with WriteThrough, and the returned int is widened into the
            // IntPtr field.
            _hFile = (IntPtr)CreateFile(fileName, access, share, 0, mode, FileFlagsEx.WriteThrough, 0);
            // если не удалось создать(открыть) файл - генерируем исключение
			if ((int)_hFile == _invalidHandle)
				throw new PrvWinAPIException(ExceptMessWinAPI.FailedCreateFile, ExceptCodeWinAPI.FailedCreateFile);

            // получаем размер файла
            int lpFileSizeHigh = 0;
            int fileSizeLow = GetFileSize(_hFile, ref lpFileSizeHigh);
            // если не удалось получить размер файла - закрываем файл и генерируем исключение
			if (fileSizeLow == -1 && Marshal.GetLastWin32Error() != 0)
			{
				// The handle is closed and cleared before throwing, so a failed size query does
				// not leak the handle and leaves the stream reporting IsOpen as false.
				PrvWinAPIException exception = new PrvWinAPIException(ExceptMessWinAPI.FailedGetFileSize, ExceptCodeWinAPI.FailedGetFileSize);
				CloseHandle(_hFile);
				_hFile = IntPtr.Zero;
				throw exception;
			}
            // The low word is cast to uint so it is not sign-extended before the OR; for example
            // high 1 and low 16 give 4294967312, and high 0 with low -1 gives 4294967295 rather
            // than -1.
            this.LengthInner = ((long)lpFileSizeHigh << 32) | (uint)fileSizeLow;

            // The name and access mode are stored only after the handle and size are obtained, so
            // a failed open does not record them.
            _fileName = fileName;
            _access = access;
            // A fresh open always starts at position 0; OpenAlways does not truncate, so writes
            // overwrite existing content from the start.
            this.PositionInner = 0;
        }

        /// <summary> Метод закрывает открытый файл. </summary>
        public override void Close()
        {
            try
			{
				// Closing an already closed or never opened stream does nothing here, but the
				// finally block still runs base.Close, so repeated Close calls are harmless.
				if (_hFile == IntPtr.Zero)
					return;
				CheckHandle(_hFile);
                // If the native close fails, the exception is thrown before the fields are reset,
                // so _hFile keeps its value; base.Close still runs in the finally block.
                if (!CloseHandle(_hFile))
                    throw new PrvWinAPIException(ExceptMessWinAPI.FailedCloseHandle, ExceptCodeWinAPI.FailedCloseHandle);

                // Clearing the handle is what makes IsOpen, CanRead, CanSeek and CanWrite report
                // false afterwards.
                _hFile = IntPtr.Zero;
                _fileName = String.Empty;
                this.LengthInner = 0;
                this.PositionInner = 0;
            }
			finally
			{
				// Stream.Close calls Dispose(true), so this runs on every path, including when the
				// native close throws.
				base.Close();
			}
        }

        /// <summary> Возвращает или задает значение, показывающее, может ли текущий поток выполнять чтение. </summary>
        public override bool CanRead
        {
            get
            {
                // A closed stream reports false no matter what access it was opened with.
                return IsOpen && (_access & FileAccessEx.Read) != 0;
            }
        }

        /// <summary> Возвращает или задает значение, показывающее, может ли текущий поток выполнять поиск. </summary>
        public override bool CanSeek
        {
            get
            {
                // Seeking is allowed whenever a handle is held, whatever the access mode.
                return IsOpen;
            }
        }

        /// <summary> Возвращает или задает значение, показывающее, может ли текущий поток выполнять операции записи. </summary>
        public override bool CanWrite
        {
            get
            {
                return IsOpen && (_access & FileAccessEx.Write) != 0;
            }
        }

        /// <summary>
        /// Возвращает длину открытого потока.
        /// </summary>
        public override long Length
        {
            get
            {
                // This returns the cached value and makes no system call.
                return LengthInner;
            }
        }

        /// <summary>
        /// This is empty before a successful open and again after Close.
        /// </summary>
        public String FileName
        {
            get
            {
                return _fileName;
            }
        }

        /// <summary>
        /// Возвращает или задает позицию в текущем потоке.
        /// </summary>
        public override long Position
        {
            get
            {
                // The getter returns the cached position; only the setter touches the native
                // pointer.
                return PositionInner;
            }
            set
            {
                CheckHandle(_hFile);
                // The native pointer is moved first, and the cache is updated only after the call
                // succeeds.
                int newPosition = SetFilePointer(_hFile, value, SeekOrigin.Begin);
                if (newPosition == -1 && Marshal.GetLastWin32Error() != 0)
                    throw new PrvWinAPIException(ExceptMessWinAPI.FailedSetFilePointer, ExceptCodeWinAPI.FailedSetFilePointer);
                this.PositionInner = value;
            }
        }

        /// <summary>
        /// Метод заполняет защищенный кэш содержащимися в нем данными.
        /// </summary>
        public override void Flush()
        {
            CheckHandle(_hFile);

            // This pushes data held by the system to the device; with WriteThrough it is a further
            // guarantee, not the only path to disk.
            if (!FlushFileBuffers(_hFile))
                throw new PrvWinAPIException(ExceptMessWinAPI.FailedFlushFileBuffers, ExceptCodeWinAPI.FailedFlushFileBuffers);
        }

        /// <summary> Метод задает позицию в текущем потоке. </summary>
        /// <param name="offset">Смещение байтов относительно точки привязки.</param>
        /// <param name="origin">Точка привязки, используемая для получения новой позиции.</param>
        /// <returns>Новая позиция в текущем потоке.</returns>
        public override long Seek(long offset, SeekOrigin origin)
        {
            CheckHandle(_hFile);
            int newPosition = SetFilePointer(_hFile, offset, origin);
            // A return of -1 is also a legal low word for large positions, so it counts as failure
            // only when the last error is nonzero. On failure the cached position is left
            // unchanged.
            if (newPosition == -1 && Marshal.GetLastWin32Error() != 0)
                throw new PrvWinAPIException(ExceptMessWinAPI.FailedSetFilePointer, ExceptCodeWinAPI.FailedSetFilePointer);

            // The cached position is recomputed from the arguments rather than from the native
            // return value. End relies on LengthInner being current; for example, with length 100,
            // Seek(-10, End) gives 90.
            if (origin == SeekOrigin.Begin)
                this.PositionInner = offset;
            else if (origin == SeekOrigin.Current)
                this.PositionInner += offset;
            else if (origin == SeekOrigin.End)
                this.PositionInner = this.LengthInner + offset;

            return this.PositionInner;
        }

        /// <summary>
        /// Метод задает длину текущего потока.
        /// </summary>
        /// <param name="value">Требуемая длина потока в байтах.</param>
        public override void SetLength(long value)
        {
            // The handle is checked first so an invalid stream throws before its position is
            // touched.
            CheckHandle(_hFile);

            // The caller's position is saved because the Seek below moves both the native pointer
            // and PositionInner to the new length, and SetEndOfFile cuts or extends the file at
            // that pointer.
            long position_saved = this.PositionInner;
            // перемещаем указатель в позицию, указанную как новый размер
            Seek(value, SeekOrigin.Begin);
            // перемещаем указатель файла на текущей позиции в текущую позицию для этого файла
            if (!SetEndOfFile(_hFile))
                throw new PrvWinAPIException(ExceptMessWinAPI.FailedSetEndOfFile, ExceptCodeWinAPI.FailedSetEndOfFile);
            // запоминаем размер файла
            this.LengthInner = value;
            // перемещаем указатель в сохраненную позицию
            if (position_saved > value)
                position_saved = value;
            // The restored position is clamped to the new length; for example, position 500 after
            // SetLength(200) ends at 200, while position 50 stays at 50.
            Seek(position_saved, SeekOrigin.Begin);
        }

        /// <summary> Метод считывает последовательность байтов из текущего потока и продвигает позицию внутри потока на количество байтов. </summary>
        /// <param name="array">Массив байтов.</param>
        /// <param name="offset">Смещение байтов в текущем потоке.</param>
        /// <param name="count">Максимальное количество байтов, предназначенных для чтения.</param>
        /// <returns>Количество байтов, считанных из буфера (0 при достижении конца файла).</returns>
        public override int Read(Byte[] array, int offset, int count)
        {
            // A null array reads nothing and returns 0, the same value as end of file.
            if (array == null)
                return 0;

            // The handle is checked only after the null test, so a null array on a closed stream
            // still returns 0.
            CheckHandle(_hFile);

            unsafe
            {
                fixed (byte* bufferPtr = array)
                {
                    // The native call reads directly into the pinned array starting at offset, so
                    // callers must keep offset + count within the array. The pin lasts only inside
                    // the fixed block.
                    IntPtr buffer = (IntPtr)((long)bufferPtr + offset);
                    int bytesRead = 0;
                    if (!ReadFile(_hFile, buffer, count, ref bytesRead, IntPtr.Zero))
                        throw new PrvWinAPIException(ExceptMessWinAPI.FailedReadFile, ExceptCodeWinAPI.FailedReadFile);

                    // The position advances only by the bytes actually read, which is 0 at end of
                    // file.
                    this.PositionInner += bytesRead;
                    return bytesRead;
                }
            }
        }

        /// <summary> Метод считывает указанное количество байтов из текущего потока и продвигает позицию внутри потока на количество байтов. </summary>
        /// <param name="stream">Поток, в который записываются данные.</param>
        /// <param name="count">Количество байтов для записи.</param>
        /// <returns>Количество байтов, считанное из потока (0 при достижении конца файла).</returns>
        public int Read(System.IO.MemoryStream stream, int count)
        {
            if (stream == null)
                return 0;

            // The handle is checked before the buffer is allocated, so a closed stream throws even
            // when count is 0.
            CheckHandle(_hFile);

            int totalBytesRead = 0;
            // The buffer is never larger than BufferSize. A count of 0 gives an empty buffer, the
            // loop does not run, and the method returns 0.
            Byte[] buffer = new Byte[count > BufferSize ? BufferSize : count];
            
            int bytes = 0;
            // The loop counts requested bytes, not bytes returned, so a short read at end of file
            // does not stop it; later chunks simply read 0. For example, count 10000 asks for
            // 4096, 4096 and then 1808.
            while (bytes < count)
            {
                int bytesRest = BufferSize;
                if (bytes + bytesRest > count)
                    bytesRest = count - bytes;
                bytes += bytesRest;

                // This calls the array overload, which advances PositionInner by each chunk
                // actually read.
                int bytesRead = Read(buffer, 0, bytesRest);
                // Bytes that were read are copied even when fewer than requested, and nothing more
                // is written to the memory stream for that chunk.
                if (bytesRead < 0)
                    throw new PrvWinAPIException(ExceptMessWinAPI.FailedReadFile, ExceptCodeWinAPI.FailedReadFile);
                // Only the bytes actually read are appended, at the memory stream's current
                // position, so totalBytesRead can be less than count at end of file.
                stream.Write(buffer, 0, bytesRead);
                totalBytesRead += bytesRead;
            }

            return totalBytesRead;
        }

        /// <summary> Метод читает один байт из файла и перемещает указатель файла на один байт. </summary>
        /// <returns>В случае успешного чтения - байт, приведенный к целочисленному. В случае вызова в конце потока - -1.</returns>
        public override int ReadByte()
        {
            Byte[] buffer = new Byte[1];
            int bytesRead = Read(buffer, 0, 1);

            // Any result other than exactly one byte, including 0 at end of file, maps to -1, as
            // Stream.ReadByte requires.
            if (bytesRead != 1)
                return (-1);
            return buffer[0];
        }

        /// <summary>
        /// Record the bytes in an array to the current position in the stream.
        /// </summary>
        /// <param name="array"> Массив байтов, который записывается в текущий поток.</param>
        /// <param name="offset"> Смещение байтов от момента создания.</param>
        /// <param name="count"> Максимальное количество байтов для записи.</param>
        public override void Write(Byte[] array, int offset, int count)
        {
            // A null array writes nothing and returns without error.
            if (array == null)
                return;
            
            // The handle is checked before the array is pinned or any native call is made.
            CheckHandle(_hFile);

            int numBytesWritten = 0;

            unsafe 
            {
                fixed (byte* bufferPtr = array)
                {
                    // The native call reads count bytes from the pinned array starting at offset,
                    // so offset + count must stay within the array.
                    IntPtr buffer = (IntPtr)((long)bufferPtr + offset);
                    if (!WriteFile(_hFile, buffer, count, ref numBytesWritten, IntPtr.Zero))
                        throw new PrvWinAPIException(ExceptMessWinAPI.FailedWriteFile, ExceptCodeWinAPI.FailedWriteFile);

                    // A short write is treated as an error; in that case, as on any throw here,
                    // PositionInner and LengthInner are not advanced.
                    if (numBytesWritten != count)
                        throw new PrvWinAPIException(ExceptMessWinAPI.DataNotWriten, ExceptCodeWinAPI.DataNotWriten);
                }
            }
            
            // Writing past the cached end grows the cached length; for example, with length 100
            // and position 95, writing 10 bytes gives position 105 and length 105.
            this.PositionInner += numBytesWritten;
            if (this.PositionInner > this.LengthInner)
                this.LengthInner = this.PositionInner;
        }

        /// <summary>
        /// Метод записывает последовательность байтов указанного потока памяти в файл.
        /// </summary>
        /// <param name="stream">Поток памяти, из которого записываются данные.</param>
        /// <param name="count">Количество записанных байтов.</param>
        public void Write(System.IO.MemoryStream stream, int count)
        {
            if (stream == null)
                return;

            CheckHandle(_hFile);
            
            // The source is always rewound, so writing starts from its first byte whatever its
            // position was. Afterwards its position is left just past the last chunk read.
            stream.Position = 0;
            Byte[] buffer = new Byte[count > BufferSize ? BufferSize : count];

            int bytes = 0;
            while (bytes < count)
            {
                int bytesRest = BufferSize;
                if (bytes + bytesRest > count)
                    bytesRest = count - bytes;
                bytes += bytesRest;

                // bytesRest is reused to hold the count actually read from memory, which may be
                // smaller than requested, and only that many bytes are written.
                bytesRest = stream.Read(buffer, 0, bytesRest);
                // If the memory stream runs out before count bytes, this throws after earlier
                // chunks have already reached the file, so the file keeps a partial write.
                if (bytesRest <= 0)
                    throw new PrvWinAPIException(ExceptMessWinAPI.DataNotWriten, ExceptCodeWinAPI.DataNotWriten);

                Write(buffer, 0, bytesRest);
            }
        }

        /// <summary>
        /// Метод записывает один байт в поток по текущей позиции.
        /// </summary>
        /// <param name="value">Байт, который записывается в поток.</param>
        public override void WriteByte(Byte value)
        {
            Byte[] buffer = new Byte[1];
            buffer[0] = value;
            // The single byte goes through Write, so position and length update the same way as
            // for arrays.
            Write(buffer, 0, 1);
        }
                
        /// <summary>
        /// Возвращает состояние (открыт - открыт / закрыт - нет) объекта PrvFileStream.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                // This checks only the stored handle value, not whether the system still considers
                // the handle open.
                return CheckHandle(_hFile, false);
            }
        }

        /// <summary>
        /// Получает атрибуты файла на вызывающей машине.
		/// Возвращает именованное перечисление FileAttributes, представляющее атрибуты файла по указанному пути.
		/// Поддерживаемые атрибуты это комбинация NORMAL, DIRECTORY, HIDDEN, READONLY и SYSTEM, которые  можно присоединить к любому файлу или директории.
        /// </summary>
        /// <param name="path">Путь к файлу или каталогу</param>
        /// <returns>Атрибуты файла</returns>
        public static System.IO.FileAttributes GetAttributes(string path)
        {
            uint fileAtr = PrvFileStream.GetFileAttributes(path);
            // 0xFFFFFFFF is the native failure value for attributes, so it cannot be returned as a
            // valid attribute set.
            if (fileAtr == 0xFFFFFFFF)
                throw new PrvWinAPIException(ExceptMessWinAPI.FailedGetFileAttributes, ExceptCodeWinAPI.FailedGetFileAttributes);

            // The raw native bits are cast directly, because FileAttributes uses the same bit
            // values.
            return (System.IO.FileAttributes)fileAtr;
        }

        /// <summary>
        /// Устанавливает значения атрибутов конкретного файла в вызывающей машине.
        /// </summary>
        /// <param name="path">Файл, для которого атрибуты должны быть установлены.</param>
        /// <param name="fileAttributes">Побитовая комбинация значений перечисления, представляющих желаемые атрибуты файла.</param>
        public static void SetAttributes(string path, System.IO.FileAttributes fileAttributes)
        {
            // The enum's bits are passed unchanged as the native attribute word.
            if (!PrvFileStream.SetFileAttributes(path, (uint)fileAttributes))
                throw new PrvWinAPIException(ExceptMessWinAPI.FailedSetFileAttributes, ExceptCodeWinAPI.FailedSetFileAttributes);
        }

        /// <summary>
        /// Определяет, существует ли заданный файл.
        /// </summary>
        /// <param name="path">Проверяемый файл.</param>
        /// <returns></returns>
        public static bool Exists(String path)
        {
            // Any failure, whatever the cause, yields false. A directory also returns true,
            // because attributes are returned for directories as well as files.
            uint fileAtr = PrvFileStream.GetFileAttributes(path);
            if (fileAtr == 0xFFFFFFFF)
                return false;
            return true;
        }

        #region Wrappers - API

        /// <summary>
        /// Метод создает (открывает) файл.
        /// </summary>
        /// <param name="lpFileName">Имя создаваемого (открываемого) файла.</param>
        /// <param name="dwDesiredAccess">Режим доступа к файлу.</param>
        /// <param name="dwShareMode">Режим доступа для открытого файла.</param>
        /// <param name="lpSecurityAttributes">Атрибуты безопасности.</param>
        /// <param name="dwCreationDisposition">Действия для файла, который существует или не существует.</param>
        /// <param name="dwFlagsAndAttributes">Атрибуты файла.</param>
        /// <param name="hTemplateFile">Дескриптор файла шаблона, из которого копируются расширенные атрибуты.</param>
        /// <returns></returns>
        private int CreateFile(
            string lpFileName,
            FileAccessEx dwDesiredAccess,
            FileShareEx dwShareMode,
            int lpSecurityAttributes,
            FileModeEx dwCreationDisposition,
            FileFlagsEx dwFlagsAndAttributes,
            int hTemplateFile)
        {
            // Every wrapper chooses the library on each call. P/Invoke binds an import only when
            // it is first called, so the library that is not used on a platform is never loaded.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return CreateFileCE(lpFileName, (uint)dwDesiredAccess, (uint)dwShareMode, lpSecurityAttributes, (uint)dwCreationDisposition, (uint)dwFlagsAndAttributes, hTemplateFile);
            }
            else 
            {
                return CreateFileWIN(lpFileName, (uint)dwDesiredAccess, (uint)dwShareMode, lpSecurityAttributes, (uint)dwCreationDisposition, (uint)dwFlagsAndAttributes, hTemplateFile);
            }
        }

        /// <summary>
        /// Метод записывает данные в файл.
        /// </summary>
        /// <param name="hFile">Дескриптор файла.</param>
        /// <param name="lpBuffer">Данные, которые записываются в файл.</param>
        /// <param name="nNumberOfBytesToWrite">Количество записываемых байтов.</param>
        /// <param name="lpNumberOfBytesWritten">Количество записанных байтов.</param>
        /// <param name="lpOverlapped">Указатель на структуру OVERLAPPED.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
        private bool WriteFile(
            IntPtr hFile,
            Byte[] lpBuffer,
            int nNumberOfBytesToWrite,
            ref int lpNumberOfBytesWritten,
            IntPtr lpOverlapped)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return WriteFileCE(hFile, lpBuffer, nNumberOfBytesToWrite,ref lpNumberOfBytesWritten, lpOverlapped);
            }
            else
            {
                return WriteFileWIN(hFile, lpBuffer, nNumberOfBytesToWrite, ref lpNumberOfBytesWritten, lpOverlapped);
            }
        }

        /// <summary>
        /// Метод записывает данные в файл.
        /// </summary>
        /// <param name="hFile">Дескриптор файла.</param>
        /// <param name="lpBuffer">Данные, которые записываются в файл.</param>
        /// <param name="nNumberOfBytesToWrite">Количество записываемых байтов.</param>
        /// <param name="lpNumberOfBytesWritten">Количество записанных байтов.</param>
        /// <param name="lpOverlapped">Указатель на структуру OVERLAPPED.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
        private bool WriteFile(
            IntPtr hFile,
            IntPtr lpBuffer,
            int nNumberOfBytesToWrite,
            ref int lpNumberOfBytesWritten,
            IntPtr lpOverlapped)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return WriteFileCE(hFile, lpBuffer, nNumberOfBytesToWrite, ref lpNumberOfBytesWritten, lpOverlapped);
            }
            else
            {
                return WriteFileWIN(hFile, lpBuffer, nNumberOfBytesToWrite, ref lpNumberOfBytesWritten, lpOverlapped);
            }
        }

        /// <summary>
        /// Метод читает данные из файла.
        /// </summary>
        /// <param name="hFile">Дескриптор файла.</param>
        /// <param name="lpBuffer">Данные, которые читаются из файла.</param>
        /// <param name="nNumberOfBytesToRead">Количество читаемых байтов.</param>
        /// <param name="lpNumberOfBytesRead">Количество прочитанных байтов.</param>
        /// <param name="lpOverlapped">Указатель на структуру OVERLAPPED.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
        private bool ReadFile(
            IntPtr hFile,
            Byte[] lpBuffer,
            int nNumberOfBytesToRead,
            ref int lpNumberOfBytesRead,
            IntPtr lpOverlapped)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return ReadFileCE(hFile, lpBuffer, nNumberOfBytesToRead, ref lpNumberOfBytesRead, lpOverlapped);
            }
            else
            {
                return ReadFileWIN(hFile, lpBuffer, nNumberOfBytesToRead, ref lpNumberOfBytesRead, lpOverlapped);
            }
        }

        /// <summary>
        /// Метод читает данные из файла.
        /// </summary>
        /// <param name="hFile">Дескриптор файла.</param>
        /// <param name="lpBuffer">Данные, которые читаются из файла.</param>
        /// <param name="nNumberOfBytesToRead">Количество читаемых байтов.</param>
        /// <param name="lpNumberOfBytesRead">Количество прочитанных байтов.</param>
        /// <param name="lpOverlapped">Указатель на структуру OVERLAPPED.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
        private bool ReadFile(
            IntPtr hFile,
            IntPtr lpBuffer,
            int nNumberOfBytesToRead,
            ref int lpNumberOfBytesRead,
            IntPtr lpOverlapped)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return ReadFileCE(hFile, lpBuffer, nNumberOfBytesToRead, ref lpNumberOfBytesRead, lpOverlapped);
            }
            else
            {
                return ReadFileWIN(hFile, lpBuffer, nNumberOfBytesToRead, ref lpNumberOfBytesRead, lpOverlapped);
            }
        }

        /// <summary>
        /// Метод закрывает открытый объект.
        /// </summary>
        /// <param name="hObject">Дескриптор открытого объекта.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
        private bool CloseHandle(
            IntPtr hObject)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return CloseHandleCE(hObject);
            }
            else
            {
                return CloseHandleWIN(hObject);
            }
        }

        /// <summary>
        /// Метод устанавливает указатель файла.
        /// </summary>
        /// <param name="hFile">Файловый дескриптор.</param>
        /// <param name="lDistanceToMove">Количество байтов перемещения.</param>
        /// <param name="dwMoveMethod">Указывает, откуда начинается перемещение.</param>
        /// <returns></returns>
        private unsafe int SetFilePointer(IntPtr hFile, Int64 lDistanceToMove, SeekOrigin dwMoveMethod)
        {
            // The 64-bit offset is split: the low 32 bits go by value and the high 32 bits go
            // through a pointer to this stack local. For example, 4294967312 becomes low 16 and
            // high 1. The pointer is only valid for the duration of the call.
            int distanceHigh = (int)(lDistanceToMove >> 32);
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                // SeekOrigin Begin, Current and End are 0, 1 and 2, the same values as the native
                // move methods, so the enum is passed through as a number. The int returned holds
                // only the low 32 bits of the new position.
                return SetFilePointerCE(hFile, (int)lDistanceToMove, (IntPtr)(&distanceHigh), (uint)dwMoveMethod);
            }
            else
            {
                return SetFilePointerWIN(hFile, (int)lDistanceToMove, (IntPtr)(&distanceHigh), (uint)dwMoveMethod);
            }
        }

        /// <summary>
        /// Метод возвращает размер указанного файла.
        /// </summary>
        /// <param name="hFile">Файловый дескриптор.</param>
        /// <param name="lpFileSizeHigh">Указатель на переменную, в которой сохраняется старшее разрядное двойное слово.</param>
        /// <returns>Если функция завершается успешно, возвращаемое значение - это младшее слово размера файла, и если lpFileSizeHigh не NULL, функция помещает старшее разрядное двойное слово размера файла в переменную, на которую указывает lpFileSizeHigh. </returns>
        private int GetFileSize(IntPtr hFile, ref int lpFileSizeHigh)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return GetFileSizeCE(hFile, ref lpFileSizeHigh);
            }
            else
            {
                return GetFileSizeWIN(hFile, ref lpFileSizeHigh);
            }
        }

        /// <summary>
        /// Метод очищает буфера для открытого файла.
        /// </summary>
        /// <param name="hFile">Файловый дескриптор.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
        private bool FlushFileBuffers(IntPtr hFile)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return FlushFileBuffersCE(hFile);
            }
            else
            {
                return FlushFileBuffersWIN(hFile);
            }
        }

        /// <summary>
        /// Метод перемещает указатель файла на текущей позиции в текущую позицию для этого файла.
        /// </summary>
        /// <param name="hFile">Файловый дескриптор.</param>
        /// <returns>В случае успеха - true, в случае неудачи - false.</returns>
        private bool SetEndOfFile(IntPtr hFile)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return SetEndOfFileCE(hFile);
            }
            else
            {
                return SetEndOfFileWIN(hFile);
            }          
        }

        /// <summary>
        /// Метод получает атрибуты файла или каталога.
        /// </summary>
        /// <param name="lpFileName">Имя файла или каталога.</param>
        /// <returns>В случае успеха - атрибут файла или каталога, в случае неудачи - 0xFFFFFFFF.</returns>
        private static uint GetFileAttributes(string lpFileName)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return GetFileAttributesCE(lpFileName);
            }
            else
            {
                return GetFileAttributesWIN(lpFileName);
            }
        }

        /// <summary>
        /// Устанавливает значение атрибутов конкретного файла.
        /// </summary>
        /// <param name="lpFileName">Имя файла</param>
        /// <param name="dwFileAttributes">Атрибуты файла</param>
        /// <returns></returns>
        private static bool SetFileAttributes(
            string lpFileName,
            uint dwFileAttributes)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return SetFileAttributesCE(lpFileName, dwFileAttributes);
            }
            else
            {
                return SetFileAttributesWIN(lpFileName, dwFileAttributes);
            }
        }
        #endregion
        
        #region Utils
        /// <summary>
        /// Метод проверяет является ли переданный дескриптор корректным (не IntPtr.Zero и не _invalidHandle)
        /// </summary>
        /// <param name="hPtr"></param>
        private bool CheckHandle(IntPtr hPtr)
        {
            // The one-argument form always throws on an invalid handle, so every operation that
            // uses it fails fast on a closed stream.
            return CheckHandle(hPtr, true);
        }

        /// <summary>
        /// Метод проверяет является ли переданный дескриптор корректным (не IntPtr.Zero и не _invalidHandle)
        /// </summary>
        /// <param name="hPtr"></param>
        private bool CheckHandle(IntPtr hPtr, bool throwException)
        {
            // Both zero (not opened or already closed) and -1 (failed open) count as invalid. Any
            // other value is accepted without asking the system.
            if (hPtr == IntPtr.Zero || hPtr == (IntPtr)_invalidHandle)
            {
                // With throwException false this only answers the question, which is how IsOpen
                // uses it.
                if (throwException)
                    throw new PrvWinAPIException(ExceptMessWinAPI.IncorrectHandle, ExceptCodeWinAPI.IncorrectHandle);
                return false;
            }
            return true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// This is the cached file length, read from the system only on open and afterwards kept in
        /// step by Write, SetLength and Close. Changes made through other handles are not seen.
        /// </summary>
        long LengthInner
        {
            set {
                _length = value;
            }
            get {
               return _length;
            }
        }

        /// <summary>
        /// Получает абсолютное смещение относительно начала потока.
        /// </summary>
        long PositionInner
        {
            // Read, Write, Seek and the Position setter must each update this cache, because the
            // getter never asks the system for the real pointer.
            set
            {
                _position = value;
            }
            get
            {
                return _position;
            }
        }
        
        #endregion
    }
}
