using System;
using System.Runtime.InteropServices;

namespace Quarerio.Public {
	/// <summary>
	/// Класс аналогичен System.Diagnostics.Stopwatch из фреймворка 2.0
	/// Предназначен для измерения промежутков времени. Сделан из-за отсутствия в Compact Framework 1.0
	/// </summary>
	public class Stopwatch {
        /// <summary>
        /// Same export from the Windows CE library; GetTickCount below picks one at run time, so
        /// only the import for the current platform is bound.
        /// </summary>
        [DllImport("Coredll", EntryPoint = "GetTickCount")]
        internal extern static uint GetTickCountCE();

        [DllImport("Kernel32", EntryPoint = "GetTickCount")]
        internal extern static uint GetTickCountWin();

        /// <summary>
        /// Milliseconds gathered before the last Stop; as uint it wraps after about 49.7 days of
        /// total time.
        /// </summary>
        private uint _elapsed;
        private bool _isRunning;
        private uint _startPerfCount;

		public static Stopwatch StartNew()
				{
						Stopwatch sw = new Stopwatch();
						sw.Start();

						return sw;
				}		

		public Stopwatch()
		{
			_elapsed = 0;
			_isRunning = false;
			_startPerfCount = 0;
		}

		/// <summary>
		/// Полный сброс данных таймера
		/// </summary>
        public void Reset() {
            _elapsed = 0;
            _startPerfCount = 0;
            _isRunning = false;
        }

		/// <summary>
		/// Продолжить измерения после останова таймера
		/// </summary>
		public void Start()
		{
			// A second Start keeps the original start tick, so the running span isn't cut short.
			if (_isRunning) {
                return;
            }
			this._startPerfCount = GetTickCount();
            _isRunning = true;
		}

        /// <summary>
        /// Перезапуск таймера (как Reset + Start)
        /// </summary>
        public void Restart() {
            Reset();
            Start();
        }

        /// <summary>
        /// Состояние работы таймера
        /// </summary>
        public bool IsRunning {
            get {
                return _isRunning;
            }
        }

        /// <summary>
        /// Остановка измерения таймером
        /// Используется для хранения прошедшего времени
        /// </summary>
        public void Stop() {
            if (!_isRunning) {
                return;
            }

            // Must run before _isRunning is cleared: ElapsedMilliseconds only adds the running
            // span while the flag is set.
            _elapsed = ElapsedMilliseconds;
            _isRunning = false;
        }

		/// <summary>
		/// Метод дает время в миллисекундах, прошедшее с момента запуска таймера. _elapsed содержит прошедшее время, когда измерение было отключено вызовом Stop. Если таймер отключен, то просто возвращается содержимое _elapsed; иначе _elapsed + (текущее_время - _startPerfCount). Замечание: поскольку GetTickCount оборачивается каждые ~49 дней, если Stopwatch управляется, то мы должны рассмотреть сценарий оборачивания: если текущее_время<_startPerfCount, то обертывание произошло, и мы используем другую формулу _elapsed + (текущее_время - _startPerfCount)+2^32.
		/// </summary>
		public uint ElapsedMilliseconds
		{
			get
			{
				if (!this._isRunning)
				{
					return this._elapsed;
				}

				uint currentPerfCount = this.GetTickCount();

				// Wrap example: start 4294967000, now 500 gives 4294967295 - 4294967000 + 1 = 296
				// ticks to the wrap, plus 500 = 796 ms.
				if (currentPerfCount >= this._startPerfCount)
				{
					return (this._elapsed + (currentPerfCount - this._startPerfCount));
				}
				else
				{
					//  handle wraparound
					// add 1 to convert from a value measured in [0x00000000, 0xffffffff] domain 
					// to a value measured in [0x00000000, 0x100000000] domain
					return (this._elapsed + currentPerfCount + ((uint.MaxValue - this._startPerfCount) + 1U));
				}
			}
		}

		/// <summary>
		/// GetTickCount
		/// </summary>
		private uint GetTickCount()
		{
			// Checked on every read, so Start and ElapsedMilliseconds always use the same tick
			// source.
			if (System.Environment.OSVersion.Platform == PlatformID.WinCE) {
                return GetTickCountCE();
            } else {
                return GetTickCountWin();
            }
		}
	}
}
