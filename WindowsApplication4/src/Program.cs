using System;

namespace WindowsApplication4
{
    static class Program
    {
        /// <summary>ExchangeHelperForm's constructor runs the mode given on the command line and ends the process.</summary>
        [STAThread]
        static void Main()
        {
            new ExchangeHelperForm();
        }
    }
}
