using System;
using System.Runtime.InteropServices;
using System.Text;
using Quarerio.Public.Exceptions;

namespace Quarerio.Public
{
	/// <summary>
	/// Исключение WIN API.
	/// </summary>
	internal class PrvWinAPIException: TMy_Exception
	{
        /// <summary>
        /// The unchecked cast keeps the bit pattern as the negative int -65536. When widened to
        /// long in IsNotWin32Atom it sign-extends, so the mask covers every bit above the low 16
        /// for both 32-bit and 64-bit pointers.
        /// </summary>
        private const int _hiWordMask = unchecked((int)0xFFFF0000);

        /// <summary>
        /// Ошибка WIN API, с помощью которой инициируется исключение.
        /// </summary>
        public int Win32Error = Marshal.GetLastWin32Error();

        #region API
        
        /// <summary>
        /// Создает текстовое описание системного кода ошибки.
        /// </summary>
        /// <param name="dwFlags">Способ отправки сообщения.</param>
        /// <param name="lpSource">Указатель, который задает источник сообщения.</param>
        /// <param name="dwMessageId">Идентификатор запрошенного сообщения.</param>
        /// <param name="dwLanguageId">Идентификатор языка.</param>
        /// <param name="lpBuffer">Указатель на буфер, который принимает отформатированное сообщение.</param>
        /// <param name="nSize">Если буфер не выделен сообщением, функция указывает максимальный размер буфера.</param>
        /// <param name="arguments">Набор аргументов сообщения, для вставки в сообщение.</param>
        /// <returns>В случае успешной обработки функция возвращает количество символов, сохраненных в буфере. Если FORMAT_MESSAGE_ALLOCATE_BUFFER, количество возвращенных символов указывает на минимальный размер буфера. В противном случае функция терпит неудачу.</returns>
        [DllImport("coredll.dll", EntryPoint = "FormatMessageW")] //System dll
        private static extern int FormatMessageCE(
            FormatMessageFlags dwFlags,
            int lpSource,
            int dwMessageId,
            int dwLanguageId,
            out IntPtr lpBuffer,
            int nSize,
            int[] arguments);

        /// <summary>
        /// Создает текстовое описание системного кода ошибки.
        /// </summary>
        /// <param name="dwFlags">Способ отправки сообщения.</param>
        /// <param name="lpSource">Указатель, который задает источник сообщения.</param>
        /// <param name="dwMessageId">Идентификатор запрошенного сообщения.</param>
        /// <param name="dwLanguageId">Идентификатор языка.</param>
        /// <param name="lpBuffer">Указатель на буфер, который принимает отформатированное сообщение.</param>
        /// <param name="nSize">Если буфер не выделен сообщением, функция указывает максимальный размер буфера.</param>
        /// <param name="arguments">Набор аргументов сообщения, для вставки в сообщение.</param>
        /// <returns>В случае успешной обработки функция возвращает количество символов, сохраненных в буфере. Если FORMAT_MESSAGE_ALLOCATE_BUFFER, количество возвращенных символов указывает на минимальный размер буфера. В противном случае функция терпит неудачу.</returns>
        [DllImport("kernel32.dll", EntryPoint = "FormatMessageW")]
        private static extern int FormatMessageWIN(
            FormatMessageFlags dwFlags,
            int lpSource,
            int dwMessageId,
            int dwLanguageId,
            out IntPtr lpBuffer,
            int nSize,
            int[] arguments);

        /// <summary>
        /// Освобождает объект локальной памяти и больше не действительной его хэндл.
        /// </summary>
        /// <param name="hMem">Хэндл для локального объекта памяти.</param>
        /// <returns>Функция возвращает NULL в случае успешного завершения. Если функция терпит неудачу, возвращаемое значение хэндл для локального объекта памяти.</returns>
        [DllImport("coredll.dll", EntryPoint = "LocalFree", SetLastError = true)] //System dll
        private static extern IntPtr LocalFreeCE(
            IntPtr hMem);

        /// <summary>
        /// Освобождает объект локальной памяти и больше не действительной его хэндл.
        /// </summary>
        /// <param name="hMem">Хэндл для локального объекта памяти.</param>
        /// <returns>Функция возвращает NULL в случае успешного завершения. Если функция терпит неудачу, возвращаемое значение хэндл для локального объекта памяти.</returns>
        [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true)]
        private static extern IntPtr LocalFreeWIN(
            IntPtr hMem);
        
        #endregion


        /// <summary> Конструктор. </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="code">Код ошибки WIN API.</param>
		public PrvWinAPIException(string message, ExceptCodeWinAPI code)
            : base(message + ": " + GetErrorMessage(), ExceptionClass.FileIO, (int)code)
		{
		}

        /// <summary> Получает строковое описание последней ошибки WIN API. </summary>
        /// <returns>Строковое описание последней ошибки WIN API.</returns>
		static string GetErrorMessage()
		{
			// The code is read before any further interop call, because LocalFree is imported with
			// SetLastError and would overwrite the stored value.
			int errorCode = Marshal.GetLastWin32Error();
			IntPtr ptr;
			// With AllocateBuffer the system allocates the text and writes its address to ptr, so
			// nSize is 0 and no caller buffer is needed. IgnoreInserts leaves placeholders such as
			// %1 untouched because no arguments are passed, and language 0 lets the system choose.
			int chars = FormatMessage(FormatMessageFlags.AllocateBuffer | FormatMessageFlags.FromSystem | FormatMessageFlags.IgnoreInserts, 0, errorCode, 0, out ptr, 0, null);
			// Zero characters means formatting failed and nothing was allocated, so nothing is
			// freed. The fallback shows the code in decimal and hex, e.g. 1234 gives "Error 1234
			// (0x4D2)".
			if (chars == 0)
				return string.Format("Error {0} (0x{0:X})", errorCode);
			else
			{
				// The text is copied into a managed string before the native buffer is released.
				// chars counts UTF-16 characters without the terminating null.
				string s = string.Format("(0x{0:X}) {1}", errorCode, PtrToStringUni(ptr, 0, chars));
				// Memory allocated by FormatMessage with AllocateBuffer is released with
				// LocalFree, and ptr is not valid after this call.
				FreeHGlobal(ptr);
				
				return s;
			}
		}

        /// <summary>
        /// Получает строковое значение по указанному адресу памяти (блока памяти, размещенного для строкового значения).
        /// </summary>
        /// <param name="ptr">Указатель на строку в памяти.</param>
        /// <param name="offset">Смещение от начала блока памяти.</param>
        /// <param name="count">Длина строки.</param>
        /// <returns>Строковое значение по указанному адресу памяти.</returns>
		private static string PtrToStringUni(IntPtr ptr, int offset, int count)
        {
            // Converts a character count to bytes. With a 2-byte system character size, 40
            // characters give 80 bytes.
            int bytes = count * Marshal.SystemDefaultCharSize;
            byte[] data = new byte[bytes];
            // The offset is in bytes and is added through ToInt64 so the address is not truncated
            // in 64-bit processes.
            Marshal.Copy(new IntPtr(ptr.ToInt64() + offset), data, 0, bytes);

            string s = Encoding.Unicode.GetString(data, 0, bytes);
            // The text ends at the first null character, even if chars reaches past it.
            int index = s.IndexOf('\x0000');
            if (index > -1)
                s = s.Substring(0, index);

            return s;
        }
        
        /// <summary>
        /// Высвобождает блок памяти, выделенный с помощью функции AllocHGlobal.
        /// </summary>
        /// <param name="hGlobal">Глобальный дескриптор на высвобождаемый блок памяти.</param>
		private static void FreeHGlobal(IntPtr hGlobal)
        {
            // Values below 0x10000, including a zero pointer, are never freed. They raise
            // ArgumentException, which propagates out of GetErrorMessage and the constructor that
            // called it.
            if (IsNotWin32Atom(hGlobal))
            {
				LocalFree(hGlobal);
            }
            else
            {
                throw new ArgumentException("hGlobal is not an unmanaged atom.");
            }
        }
        
        /// <summary>
        /// Проверяет, можно ли использовать передаваемый указатель как атом (тип, связанный с глобальными таблицами атомов).
        /// </summary>
        /// <param name="ptr">Указатель, который необходимо проверить.</param>
        /// <returns>true, если указатель не атом; false, если указатель - атом.</returns>
        private static bool IsNotWin32Atom(IntPtr ptr)
        {
            // True when any bit above the low 16 is set. For example, 0x00A40000 gives true, while
            // 0x0000C001 and zero give false.
            return ((long) ptr & _hiWordMask) != 0;
        }

        /// <summary>
        /// Создает текстовое описание системного кода ошибки.
        /// </summary>
        /// <param name="dwFlags">Способ отправки сообщения.</param>
        /// <param name="lpSource">Указатель, который задает источник сообщения.</param>
        /// <param name="dwMessageId">Идентификатор запрошенного сообщения.</param>
        /// <param name="dwLanguageId">Идентификатор языка.</param>
        /// <param name="lpBuffer">Указатель на буфер, который принимает отформатированное сообщение.</param>
        /// <param name="nSize">Если буфер не выделен сообщением, функция указывает максимальный размер буфера.</param>
        /// <param name="arguments">Набор аргументов сообщения, для вставки в сообщение.</param>
        /// <returns>В случае успешной обработки функция возвращает количество символов, сохраненных в буфере. Если FORMAT_MESSAGE_ALLOCATE_BUFFER, количество возвращенных символов указывает на минимальный размер буфера. В противном случае функция терпит неудачу.</returns>
        private static int FormatMessage(
            FormatMessageFlags dwFlags,
            int lpSource,
            int dwMessageId,
            int dwLanguageId,
            out IntPtr lpBuffer,
            int nSize,
            int[] arguments)
        {
            // Windows CE is served by coredll.dll and desktop Windows by kernel32.dll. A DllImport
            // is resolved on its first call, so the import for the other platform is never loaded.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return FormatMessageCE(dwFlags, lpSource, dwMessageId, dwLanguageId, out lpBuffer, nSize, arguments);
            }
            else
            {
                return FormatMessageWIN(dwFlags, lpSource, dwMessageId, dwLanguageId, out lpBuffer, nSize, arguments);
            }
        }

        /// <summary>
        /// Освобождает объект локальной памяти и больше не действительной его хэндл.
        /// </summary>
        /// <param name="hMem">Хэндл для локального объекта памяти.</param>
        /// <returns>Функция возвращает NULL в случае успешного завершения. Если функция терпит неудачу, возвращаемое значение хэндл для локального объекта памяти.</returns>
        public static IntPtr LocalFree(IntPtr hMem)
        {
            // Dispatches the same way as FormatMessage, so the buffer is released through the same
            // platform library that allocated it.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return LocalFreeCE(hMem);
            }
            else
            {
                return LocalFreeWIN(hMem);
            }
        }
    }

    /// <summary>
    /// Сообщения об ошибках WIN API.
    /// </summary>
    public class ExceptMessWinAPI
    {
        /// <summary>
        /// Ошибка создания файла.
        /// </summary>
        public static string FailedCreateFile = "Ошибка создания файла";
        /// <summary>
        /// Ошибка получения размера файла.
        /// </summary>
        public static string FailedGetFileSize = "Ошибка получения размера файла";
        /// <summary>
        /// Ошибка закрытия дискриптора файла.
        /// </summary>
        public static string FailedCloseHandle = "Ошибка закрытия дискриптора файла";
        /// <summary>
        /// Ошибка установки позиции файла.
        /// </summary>
        public static string FailedSetFilePointer = "Ошибка установки позиции файла";
        /// <summary>
        /// Ошибка очистки буффера файла.
        /// </summary>
        public static string FailedFlushFileBuffers = "Ошибка очистки буффера файла";
        /// <summary>
        /// Ошибка установки конца файла.
        /// </summary>
        public static string FailedSetEndOfFile = "Ошибка установки конца файла";
        /// <summary>
        /// Ошибка чтения файла.
        /// </summary>
        public static string FailedReadFile = "Ошибка чтения файла";
        /// <summary>
        /// Ошибка записи файла.
        /// </summary>
        public static string FailedWriteFile = "Ошибка записи файла";
        /// <summary>
        /// Данные не записаны в файл.
        /// </summary>
        public static string DataNotWriten = "Данные не записаны в файл";
        /// <summary>
        /// Некорректный дескриптор файла.
        /// </summary>
        public static string IncorrectHandle = "Некорректный дескриптор файла";
        /// <summary>
        /// Ошибка получение атрибутов файла.
        /// </summary>
        public static string FailedGetFileAttributes = "Ошибка получение атрибутов файла";
        /// <summary>
        /// Ошибка установки атрибутов файла.
        /// </summary>
        public static string FailedSetFileAttributes = "Ошибка установки атрибутов файла";
    }
}
