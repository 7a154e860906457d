/*
 * Holds one measurement: the LED count used and a fixed block of readings.
 */
using System.Windows;



namespace torsaTix.PC.ViewModels
{
    public class SP308Data
    {
        public static int DataNum = 1296;
        public ushort LedNum;
        public ushort[] Data = new ushort[DataNum];
    }

}
