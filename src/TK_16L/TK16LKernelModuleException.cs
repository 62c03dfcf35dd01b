/*
 * Kernel module exception that takes its ExceptionClass and code from the caller and passes them
 * on.
 */
using System;
using Quarerio.Public.Exceptions;

namespace Quarerio.Public.TK_16L {
	public class TK16L_Kernel_Module_Exception:TMy_Exception {

		public TK16L_Kernel_Module_Exception (string exc_message, ExceptionClass Exc_class, int Exc_code,
																						Exception original_exc): base (exc_message, Exc_class, Exc_code, original_exc) {}
	}
}
