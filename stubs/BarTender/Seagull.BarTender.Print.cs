// Stand-in for BarTender's print SDK (Seagull.BarTender.Print; not served): the members that 030's label printing
// calls. BarTender is a separate program that drives the label printers; it is not rebuilt. The engine opens a label
// format (its file must exist), whose printer, data connections and named substrings the caller sets; Print answers
// Failure with a message, since no label can be printed without BarTender.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Seagull.BarTender.Print
{
    /// <summary>The result of a print job.</summary>
    public enum Result
    {
        Success = 0,
        Timeout = 1,
        Failure = 2
    }

    /// <summary>What happens to a label format's changes when it is closed.</summary>
    public enum SaveOptions
    {
        DoNotSaveChanges = 0,
        SaveChanges = 1,
        PromptSave = 2
    }

    /// <summary>The print engine.</summary>
    public class Engine : IDisposable
    {
        public Engine() : this(false) { }

        /// <summary>Creates the engine, started at once when <paramref name="startEngine"/> is true.</summary>
        public Engine(bool startEngine)
        {
            this.Documents = new Documents();
            if (startEngine) this.Start();
        }

        /// <summary>Whether the engine is started.</summary>
        public bool IsAlive { get; private set; }

        /// <summary>The open label formats.</summary>
        public Documents Documents { get; }

        public void Start() => this.IsAlive = true;

        public void Stop() => this.IsAlive = false;

        public void Dispose() => this.Stop();
    }

    /// <summary>The engine's label formats.</summary>
    public class Documents
    {
        /// <summary>Opens a label format file.</summary>
        public LabelFormatDocument Open(string fileName)
        {
            if (!File.Exists(fileName)) throw new FileNotFoundException("标签模板不存在", fileName);
            return new LabelFormatDocument(fileName);
        }
    }

    /// <summary>An open label format.</summary>
    public class LabelFormatDocument
    {
        internal LabelFormatDocument(string fileName)
        {
            this.FileName = fileName;
        }

        public string FileName { get; }

        /// <summary>The printer and copies.</summary>
        public PrintSetup PrintSetup { get; } = new PrintSetup();

        /// <summary>The format's data connections.</summary>
        public List<Database.DatabaseConnection> DatabaseConnections { get; } = new List<Database.DatabaseConnection>();

        /// <summary>The format's named substrings (the values printed on the label).</summary>
        public SubStrings SubStrings { get; } = new SubStrings();

        /// <summary>Prints: without BarTender nothing is printed, so the result is Failure with the reason.</summary>
        public Result Print(string printJobName, out Messages messages)
        {
            messages = new Messages { new Message("BarTender 打印引擎不在本程序中，标签没有打印：" + printJobName) };
            return Result.Failure;
        }

        /// <summary>Prints, waiting up to the given time: see Print(string, out Messages).</summary>
        public Result Print(string printJobName, int waitForCompletionTimeout) => this.Print(printJobName, out _);

        public void Close(SaveOptions saveOptions) { }
    }

    /// <summary>The printer of a label format.</summary>
    public class PrintSetup
    {
        public string PrinterName { get; set; }

        public int IdenticalCopiesOfLabel { get; set; } = 1;
    }

    /// <summary>A named substring of a label format.</summary>
    public class SubString
    {
        public SubString(string name) { this.Name = name; }

        public string Name { get; }

        public string Value { get; set; }
    }

    /// <summary>A label format's substrings.</summary>
    public class SubStrings : IEnumerable<SubString>
    {
        private readonly List<SubString> _items = new List<SubString>();

        /// <summary>The substring of the given name (added when the format has none of that name yet).</summary>
        public SubString this[string name]
        {
            get
            {
                var found = _items.Find(s => s.Name == name);
                if (found == null) _items.Add(found = new SubString(name));
                return found;
            }
        }

        public int Count => _items.Count;

        public IEnumerator<SubString> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>A message of a print job.</summary>
    public class Message
    {
        public Message(string text) { this.Text = text; }

        public string Text { get; }
    }

    /// <summary>The messages of a print job.</summary>
    public class Messages : List<Message>
    {
    }
}

namespace Seagull.BarTender.Print.Database
{
    /// <summary>A data connection of a label format.</summary>
    public abstract class DatabaseConnection
    {
        public string Name { get; set; }
    }

    /// <summary>A text-file data connection.</summary>
    public class TextFile : DatabaseConnection
    {
        public string FileName { get; set; }
    }
}
