/*
 * Holds the settings of two serial ports, USART1 and USART3: baud rate, data bits, parity and stop
 * bits, with a string form of the parity beside its number.
 */
namespace torsaTix.Model
{
    /// <summary>MA-BLE-2 serial port settings.</summary>
    public class MaBle2Para
    {
        public uint USART1_BaudRate;
        public ushort USART1_Databits;
        public ushort USART1_Parity;
        public ushort USART1_Stopbits;
        public string sUSART1_Parity;
        public uint USART3_BaudRate;
        public ushort USART3_Databits;
        public ushort USART3_Parity;
        public ushort USART3_Stopbits;
        public string sUSART3_Parity;
    }
}
