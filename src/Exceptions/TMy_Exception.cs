using System;

namespace Quarerio.Public.Exceptions
{
    /// <summary>
    /// Исключение.
    /// </summary>
    public class TMy_Exception : Exception
	{
        /// <summary>
        /// Класс исключения.
        /// </summary>
		public ExceptionClass Exception_class;
        
        /// <summary>
        /// Код исключения.
        /// </summary>
        public int code;

        /// <summary>
        /// Конструктор исключения, которое возникло в результате перехвата и обработки другого исключения.
        /// </summary>
        /// <param name="exc_message">Текст исключения.</param>
        /// <param name="Exc_class">Класс исключения.</param>
        /// <param name="Exc_code">Код исключения.</param>
        /// <param name="original_exc">Исключение, которое перехвачено и обработано.</param>
		public TMy_Exception(string exc_message, ExceptionClass Exc_class, int Exc_code, Exception original_exc) :
			base(exc_message, original_exc)
		{
			Exception_class = Exc_class;
			code = Exc_code;
		}

        /// <summary>
        /// Конструктор исключения.
        /// </summary>
        /// <param name="exc_message">Текст исключения.</param>
        /// <param name="Exc_class">Класс исключения.</param>
        /// <param name="Exc_code">Код исключения.</param>
		public TMy_Exception(string exc_message, ExceptionClass Exc_class, int Exc_code) : base(exc_message)
		{
			Exception_class = Exc_class;
			code = Exc_code;
		}

        /// <summary>
        /// Конструктор исключения.
        /// </summary>
        /// <param name="str">Текст исключения.</param>
        public TMy_Exception(string str) :
			base(str)
		{
		}
        
        /// <summary>
        /// Код ошибки.
        /// </summary>
        public int ErrorCode
		{
			get
			{
				// The class sits in the thousands, so codes must stay within 0..999 to be read
				// back. Class 3 with code 17 gives 3017, but class 2 with code 1005 would also
				// give 3005. With the message-only constructor both fields keep their defaults, so
				// this is 0.
				return (int) Exception_class * 1000 + code;
			}
		}
        
        /// <summary>
        /// Исключение в строковом представлении.
        /// </summary>
        /// <returns>Текст исключения.</returns>
		public override string ToString()
		{
			// StackTrace is null until the exception is thrown, and concatenating null adds
			// nothing. The inner exception's own ToString carries the rest of its chain.
			if (InnerException == null)
				return Message + " " + StackTrace;
			return Message + " " + StackTrace + " Inner exception: " + InnerException.ToString();
		}
        
        /// <summary>
        /// Текст исключения.
        /// </summary>
        public override string Message
		{
            get
            {
                return base.Message;
            }
		}
	}
}
