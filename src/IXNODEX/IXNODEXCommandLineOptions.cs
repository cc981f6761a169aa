/*
 * Base for command-line option classes. It parses arguments into a new instance of the derived
 * type and builds usage text, including parse errors, for the shared help switch.
 */
using System;
using CommandLine;
using CommandLine.Text;

namespace IXNODEX
{
  public abstract class IXNODEXCommandLineOptions
  {
    [ParserState]
    public IParserState LastPostParsingState { get; set; }

    [Option('h', "help", HelpText = "Shows a list of available commands.")]
    public bool Help { get; set; }

    public bool HandleRemotely
    {
      get { return true; }
    }

    protected IXNODEXCommandLineOptions()
    {
    }

    public static T ParseCommandLineInternal<T>(string[] args) where T : IXNODEXCommandLineOptions
    {
      // T needs a public parameterless constructor for Activator.
      var options = Activator.CreateInstance<T>();
      var parser = new Parser();
      if (!parser.ParseArguments(args, options))
      {
        Console.WriteLine(options.GetUsage());
        // Usage is printed to the console and is also carried in the exception message.
        throw new IXNODEXException("Error parsing command line arguments:\n   " + ExtensionsList.ToCommaSeparatedList<string>(args, false) + "\n\n" + options.GetUsage());
      }

      if (options.Help)
      {
        var usage = options.GetUsage();
        Console.WriteLine(usage);
        // Asking for help returns null, so callers must treat null as nothing to run.
        return default(T);
      }
      return options;
    }

    [HelpOption]
    public string GetUsage()
    {
      var help = new HelpText();
      help.AddDashesToOption = true;
      help.AddOptions(this);
      // LastPostParsingState is filled by the parser, so errors are shown only after a failed
      // parse.
      if (LastPostParsingState?.Errors.Count > 0)
      {
        var errors = help.RenderParsingErrorsText(this, 2);
        if (!string.IsNullOrEmpty(errors))
        {
          help.AddPreOptionsLine(Environment.NewLine + "ERROR(S):");
          help.AddPreOptionsLine(errors);
        }
      }
      return help;
    }
  }
}
