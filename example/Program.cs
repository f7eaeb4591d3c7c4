// The host's part: starts the module as a Crestron control system would, then drives its inputs from
// lines "SIGNAL VALUE" on standard input and prints each output change as "SIGNAL VALUE".
// dotnet run --project example -- <NAMEORIP> <ZONE>
using System.Reflection;
using Crestron.Logos.SplusObjects;
using UserModule_BLUOS_PLAYER_GROUPING_V1_6_0;

var host = new Host(args[0], ushort.Parse(args[1]), Console.WriteLine);
for (string line; (line = Console.ReadLine()) != null;)
    try { if (line.Trim() != "") host.Send(line.Trim()); }
    catch (Exception e) { Console.Error.WriteLine($"{line}: {e.Message}"); } // a signal the module lacks, or no value

public class Host
{
    readonly Dictionary<string, Signal> signals = new();
    readonly Dictionary<Signal, string> names = new();

    public Host(string nameOrIp, ushort zone, Action<string> print)
    {
        var module = new UserModuleClass_BLUOS_PLAYER_GROUPING_V1_6_0("BluOS Grouping", "1", CrestronStringEncoding.eEncodingASCII);
        module.OutputChanged = (signal, value) => print($"{names[signal]} {value}");
        module.LogosSplusInitialize();
        // the signals are the module's fields, named as the module's constants are
        foreach (var field in module.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            string name = field.Name.Replace("__POUND__", "#").Replace("__DOLLAR__", "$");
            int index = 1;
            switch (field.GetValue(module))
            {
                case Signal signal: Name(name, signal); break;
                case IEnumerable<Signal> array: foreach (var signal in array) Name($"{name}[{index++}]", signal); break;
            }
        }
        Send($"NAMEORIP {nameOrIp}");
        Send($"ZONE {zone}");
        module.LogosSimplSharpInitialize();
        module.FunctionMain(null);
    }

    void Name(string name, Signal signal)
    {
        signals[name] = signal;
        names[signal] = name;
    }

    public void Send(string line)
    {
        var parts = line.Split(' ', 2);
        switch (signals[parts[0]])
        {
            case DigitalInput input: input.Value = ushort.Parse(parts[1]); break;
            case AnalogInput input: input.UshortValue = ushort.Parse(parts[1]); break;
            case StringParameter parameter: parameter.Value = parts[1]; break;
            case UShortParameter parameter: parameter.Value = ushort.Parse(parts[1]); break;
        }
    }
}
