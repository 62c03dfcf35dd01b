/*
 * Checks that coded exceptions build ErrorCode as the exception class times 1000 plus the code,
 * and that ToString keeps the message and adds an inner exception when there is one. For example,
 * FileIO with code 12 gives 5012, and an exception made from a message alone has code 0.
 */
using System;
using Quarerio.Public.Exceptions;
using Quarerio.Public.SerialPorts;
using Quarerio.Public.TK_16L;
using Xunit;

namespace Quarerio.Public.Tests {
    /// <summary>
    /// Job 8: exceptions with codes
    /// </summary>
    public class ExceptionTests {
        [Fact]
        public void ErrorCode_is_the_class_times_1000_plus_the_code() {
            ESerial_PortException port = new ESerial_PortException("port", (int) ESerial_PortException.ErrorCodes.CantOpen, null);
            TK16L_Kernel_Module_Exception kernel = new TK16L_Kernel_Module_Exception("kernel", ExceptionClass.Kernel, 3, null);

            Assert.Equal(ExceptionClass.Port, port.Exception_class);
            Assert.Equal(1010, port.ErrorCode);
            Assert.Equal(11003, kernel.ErrorCode);
            Assert.Equal(5012, new TMy_Exception("file", ExceptionClass.FileIO, 12).ErrorCode);
            Assert.Equal(0, new TMy_Exception("plain").ErrorCode);
        }

        [Fact]
        public void ToString_carries_the_inner_exception() {
            // The ESerial_PortException is held as its TMy_Exception base type, so the ToString
            // behaviour checked below belongs to the base type.
            TMy_Exception outer = new ESerial_PortException("outer text", 2, new InvalidOperationException("inner text"));
            TMy_Exception alone = new TMy_Exception("alone text", ExceptionClass.Meter, 1);

            Assert.Equal("outer text", outer.Message);
            // ToString starts with the message followed by a space. When an inner exception is
            // present, it adds "Inner exception: " followed by that exception's own ToString.
            Assert.StartsWith("outer text ", outer.ToString());
            Assert.Contains("Inner exception: System.InvalidOperationException: inner text", outer.ToString());
            Assert.StartsWith("alone text ", alone.ToString());
            Assert.DoesNotContain("Inner exception", alone.ToString());
        }
    }
}
