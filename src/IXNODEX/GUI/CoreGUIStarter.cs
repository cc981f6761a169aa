using System;
using System.Linq;
using System.Windows.Forms;

namespace IXNODEX.GUI
{
    public static class CoreGUIStarter
    {
        /// <summary>
        /// Start the program.  Call this from the main function to handle exceptions
        /// </summary>
        /// <param name="mainFunc"></param>
        public static void Start(Action mainFunc)
        {
            try
            {
                CoreConfiguration.InitializeProgram();
                mainFunc();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Starting software failed with exception:\n\n" + ex.Flatten());
            }
        }
    }
}
