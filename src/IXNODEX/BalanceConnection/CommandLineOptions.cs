/*
 * Defines the multi-instance and auto-start switches and turns the argument array into an options
 * object; callers get null, after usage is printed, whenever the program should not continue.
 */
namespace IXNODEX.BalanceConnection
{
    public class CommandLineOptions : IXNODEXCommandLineOptions
    {
        [CommandLine.Option('m', "multi", HelpText = "Allows to start multiple instances of the software at once.")]
        public bool MultiInstance { get; set; }
        [CommandLine.Option('a', "auto", HelpText = "Indicates that the program was started automatically.")]
        public bool Auto { get; set; }
        public static CommandLineOptions ParseCommandLine(string[] args)
        {
            CommandLineOptions options = new CommandLineOptions();
            var parser = new CommandLine.Parser();
            // Parse failure and an inherited help request both print usage and return null, so
            // callers must check for null before reading MultiInstance or Auto.
            if (!parser.ParseArguments(args, options))
            {
                System.Console.WriteLine(options.GetUsage());
                return null;
            }
            else if (options.Help)
            {
                string strUsage = options.GetUsage();
                System.Console.WriteLine(strUsage);
                return null;
            }
            else
                return options;
        }
    }
}
