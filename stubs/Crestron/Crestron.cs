// Stand-in for the Crestron runtime (the host control system): only what the SIMPL+ module calls,
// plus the hooks by which a host drives its inputs, sets its parameters and watches its outputs.
using System.Collections;
using Crestron.Logos.SplusObjects;

namespace Crestron.SimplSharp
{
    /// <summary>
    /// This stub has no members, while Crestron's class offers Enter, Leave and TryEnter, so
    /// nothing here takes a lock.
    /// </summary>
    public class CCriticalSection { }

    public class CEvent
    {
        readonly AutoResetEvent handle = new AutoResetEvent(false);
        public void Close() => handle.Close();
        public bool Reset() => handle.Reset();
        public bool Set() => handle.Set();
        public bool Wait(int timeOutInMs) => handle.WaitOne(timeOutInMs);
    }

    public class CMutex
    {
        readonly Mutex mutex = new Mutex();
        public void Close() => mutex.Close();
        public void ReleaseMutex() => mutex.ReleaseMutex();
        public bool WaitForMutex() => mutex.WaitOne();
    }
}

namespace Crestron.Logos.SplusLibrary
{
    public static class Functions
    {
        public static int GetLastModifiedArrayIndex(SignalEventArgs args) => (int)args.Index;
        public static int BoolToInt(bool value) => value ? 1 : 0;
        public static bool TestForTrue(int value) => value != 0;
    }
}

namespace Crestron.Logos.SplusObjects
{
    public enum CrestronStringEncoding { eEncodingASCII }

    public class SplusExecutionContext { public int SourceCodeLine; }

    public class SplusStructAttribute : Attribute
    {
        public SplusStructAttribute(int size, bool isNvram, bool isArray) { }
    }

    public class SplusStructureBase
    {
        public SplusStructureBase(SplusObject caller) { }
        public void PopulateCustomAttributeList(bool value) { }
    }

    public class SignalEventArgs : EventArgs
    {
        public readonly uint Index; // 1-based element of an input array
        public SignalEventArgs(uint index) { Index = index; }
    }

    public class InputChangeHandlerWrapper
    {
        public readonly Func<object, object> Handler;
        public InputChangeHandlerWrapper(Func<object, object> handler, bool isAsync) { Handler = handler; }
    }

    public delegate void WaitFunction(object stateInfo);

    public class Wait
    {
        readonly Dictionary<string, Wait> list;
        readonly string name;
        internal readonly Timer Timer;

        internal Wait(Dictionary<string, Wait> list, string name, int milliseconds, WaitFunction function)
        {
            this.list = list;
            this.name = name;
            Timer = new Timer(_ => function(this), null, milliseconds, Timeout.Infinite);
        }

        public void RemoveFromList()
        {
            lock (list) if (list.GetValueOrDefault(name) == this) list.Remove(name);
        }
    }

    public class CrestronString
    {
        readonly int maxLength;
        string value = "";
        public CrestronString(CrestronStringEncoding encoding, int maxLength, SplusObject owner) { this.maxLength = maxLength; }
        public void UpdateValue(string text) => value = text.Length > maxLength ? text.Substring(0, maxLength) : text;
        public override string ToString() => value;
    }

    // Every input, output and parameter: the host finds it by the module's field name.
    public abstract class Signal
    {
        protected readonly SplusObject Owner;
        protected Signal(SplusObject owner) { Owner = owner; }
    }

    public class DigitalInput : Signal
    {
        readonly uint index;
        ushort value;
        public readonly List<InputChangeHandlerWrapper> OnDigitalPush = new(), OnDigitalRelease = new();
        public DigitalInput(uint number, SplusObject owner) : this(number, number, owner) { }
        public DigitalInput(uint number, uint arrayStart, SplusObject owner) : base(owner) { index = number - arrayStart + 1; }

        public ushort Value // set by the host: a push on 0 to 1, a release on 1 to 0
        {
            get => value;
            set
            {
                ushort digital = (ushort)(value != 0 ? 1 : 0);
                if (digital == this.value) return;
                this.value = digital;
                foreach (var wrapper in digital == 1 ? OnDigitalPush : OnDigitalRelease) wrapper.Handler(new SignalEventArgs(index));
            }
        }
    }

    public class AnalogInput : Signal
    {
        ushort value;
        public readonly List<InputChangeHandlerWrapper> OnAnalogChange = new();
        public AnalogInput(uint number, SplusObject owner) : base(owner) { }

        public ushort UshortValue // set by the host
        {
            get => value;
            set
            {
                if (value == this.value) return;
                this.value = value;
                foreach (var wrapper in OnAnalogChange) wrapper.Handler(new SignalEventArgs(1));
            }
        }
    }

    public abstract class Output<T> : Signal
    {
        T value;
        protected Output(SplusObject owner, T initial) : base(owner) { value = initial; }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(value, this.value)) return;
                this.value = value;
                Owner.OutputChanged?.Invoke(this, value);
            }
        }
    }

    public class DigitalOutput : Output<ushort> { public DigitalOutput(uint number, SplusObject owner) : base(owner, 0) { } }

    public class AnalogOutput : Output<ushort> { public AnalogOutput(uint number, SplusObject owner) : base(owner, 0) { } }

    public class StringOutput : Output<string>
    {
        public StringOutput(uint number, SplusObject owner) : base(owner, "") { }
        public void UpdateValue(string text) => Value = text;
        public void UpdateValue(CrestronString text) => Value = text.ToString();
    }

    public class StringParameter : Signal
    {
        public string Value = ""; // set by the host
        public StringParameter(uint number, SplusObject owner) : base(owner) { }
        public string ToSimplSharpString() => Value;
    }

    public class UShortParameter : Signal
    {
        public ushort Value; // set by the host
        public UShortParameter(uint number, SplusObject owner) : base(owner) { }
    }

    public class InOutArray<T> : IEnumerable<T>
    {
        readonly T[] items;
        public InOutArray(int size, SplusObject owner) { items = new T[size]; }
        public T this[uint index] { get => items[index - 1]; set => items[index - 1] = value; }
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class SplusObject
    {
        protected readonly Dictionary<uint, DigitalInput> m_DigitalInputList = new();
        protected readonly Dictionary<uint, AnalogInput> m_AnalogInputList = new();
        protected readonly Dictionary<uint, DigitalOutput> m_DigitalOutputList = new();
        protected readonly Dictionary<uint, AnalogOutput> m_AnalogOutputList = new();
        protected readonly Dictionary<uint, StringOutput> m_StringOutputList = new();
        protected readonly Dictionary<uint, Signal> m_ParameterList = new();
        readonly Dictionary<string, Wait> waits = new();
        protected SplusStructureBase NVRAM;
        protected CrestronStringEncoding Encoding { get; }
        public Action<Signal, object> OutputChanged; // the host watches the outputs here

        protected SplusObject(string instanceName, string referenceId, CrestronStringEncoding encoding) { Encoding = encoding; }

        public abstract void LogosSplusInitialize();
        public abstract void LogosSimplSharpInitialize();
        public abstract object FunctionMain(object obj);

        protected SplusExecutionContext SplusThreadStartCode(object trigger) => new SplusExecutionContext();
        protected SplusExecutionContext SplusSimplSharpDelegateThreadStartCode() => new SplusExecutionContext();
        protected SplusExecutionContext SplusFunctionMainStartCode() => new SplusExecutionContext();
        protected void ObjectCatchHandler(Exception e) => Console.Error.WriteLine(e);
        protected void ObjectFinallyHandler(object trigger = null) { }

        // Runs the function after ticks of 10 ms, unless CancelWait with the same name comes first.
        protected void CreateWait(string name, ushort ticks, WaitFunction function)
        {
            lock (waits) waits[name] = new Wait(waits, name, ticks * 10, function);
        }

        protected void CancelWait(string name)
        {
            lock (waits) if (waits.Remove(name, out var wait)) wait.Timer.Dispose();
        }
    }
}
