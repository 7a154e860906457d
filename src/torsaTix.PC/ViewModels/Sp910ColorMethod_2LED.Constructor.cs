using System.Collections.Generic;
using System.Linq;

namespace torsaTix.PC.ViewModels
{
    public partial class Sp910ColorMethod_2LED
    {
        /// <summary>Row index of the method, with the LED and enable choices of its row.</summary>
        public Sp910ColorMethod_2LED(int index)
        {
            Index = index;
            // ToList gives each row its own list, so changing it leaves Sp910ColorLed.LedList
            // untouched.
            LedList = Sp910ColorLed.LedList.ToList();
            EnableList = new List<string> { "Enable", "Disable" };
        }
    }
}
