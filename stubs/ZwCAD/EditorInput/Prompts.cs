// Stand-in for the host's ZwSoft.ZwCAD.EditorInput prompt options and results.
using System;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.EditorInput
{
    public enum PromptStatus
    {
        None = 5000, Modeless = 5027, Other = 5028, OK = 5100, Keyword = -5005, Cancel = -5002, Error = -5001
    }

    public class Keyword
    {
        internal Keyword(string globalName, string localName, string displayName)
        {
            GlobalName = globalName;
            LocalName = localName;
            DisplayName = displayName;
        }

        public string GlobalName { get; }
        public string LocalName { get; }
        public string DisplayName { get; }
    }

    /// <summary>
    /// Typed keywords are looked up by their full local or global name only. The host also accepts
    /// a keyword's capitalized abbreviation, such as E for Exit.
    /// </summary>
    public class KeywordCollection : List<Keyword>
    {
        public void Add(string globalName) => Add(globalName, globalName, globalName);

        public void Add(string globalName, string localName) => Add(globalName, localName, localName);

        public void Add(string globalName, string localName, string displayName) =>
            Add(new Keyword(globalName, localName, displayName));

        /// <summary>The keyword typed (by its local or global name, any case); null when none matches.</summary>
        internal Keyword Match(string input) =>
            this.FirstOrDefault(k => k.LocalName.Equals(input, StringComparison.OrdinalIgnoreCase) || k.GlobalName.Equals(input, StringComparison.OrdinalIgnoreCase));
    }

    public abstract class PromptOptions
    {
        protected PromptOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public bool AppendKeywordsToMessage { get; set; } = true;

        /// <summary>The prompt as printed: the message and the keywords offered.</summary>
        internal string Text => Keywords.Count == 0 || !AppendKeywordsToMessage ? Message
            : Message + " [" + string.Join("/", Keywords.Select(k => k.DisplayName)) + "]";
    }

    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message) { }

        public bool AllowNone { get; set; }
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public bool UseDashedLine { get; set; }
    }

    public class PromptCornerOptions : PromptPointOptions
    {
        public PromptCornerOptions(string message, Point3d basePoint) : base(message)
        {
            BasePoint = basePoint;
            UseBasePoint = true;
        }
    }

    public class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string message) : base(message) { }

        public string DefaultValue { get; set; } = "";
        public bool UseDefaultValue { get; set; }
    }

    public abstract class PromptNumericalOptions : PromptOptions
    {
        protected PromptNumericalOptions(string message) : base(message) { }

        public bool AllowNone { get; set; }
        public bool AllowZero { get; set; } = true;
        public bool AllowNegative { get; set; } = true;
        public bool UseDefaultValue { get; set; }
    }

    public class PromptDistanceOptions : PromptNumericalOptions
    {
        public PromptDistanceOptions(string message) : base(message) { }

        public double DefaultValue { get; set; }
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
    }

    public class PromptAngleOptions : PromptNumericalOptions
    {
        public PromptAngleOptions(string message) : base(message) { }

        /// <summary>In radians; typed angles are in degrees.</summary>
        public double DefaultValue { get; set; }
    }

    public class PromptEntityOptions : PromptOptions
    {
        private readonly List<Tuple<Type, bool>> m_allowed = new List<Tuple<Type, bool>>();

        public PromptEntityOptions(string message) : base(message) { }

        public bool AllowNone { get; set; }
        internal string RejectMessage { get; private set; } = "";

        public void SetRejectMessage(string message) => RejectMessage = message;

        public void AddAllowedClass(Type type, bool exactMatch) => m_allowed.Add(Tuple.Create(type, exactMatch));

        internal bool Allows(DBObject obj) =>
            m_allowed.Count == 0 || m_allowed.Any(a => a.Item2 ? obj.GetType() == a.Item1 : a.Item1.IsInstanceOfType(obj));
    }

    public class PromptSelectionOptions : PromptOptions
    {
        public PromptSelectionOptions() : base("Select objects:") { }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult)
        {
            Status = status;
            StringResult = stringResult ?? "";
        }

        public PromptStatus Status { get; }
        public string StringResult { get; }

        public override string ToString() => "(" + Status + "," + StringResult + ")";
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, string keyword, Point3d value) : base(status, keyword)
        {
            Value = value;
        }

        public Point3d Value { get; }

        public override string ToString() => "(" + Status + "," + Value + ")";
    }

    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, string keyword, double value) : base(status, keyword)
        {
            Value = value;
        }

        public double Value { get; }

        public override string ToString() => "(" + Status + "," + Value + ")";
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, string keyword, ObjectId id, Point3d pickedPoint) : base(status, keyword)
        {
            ObjectId = id;
            PickedPoint = pickedPoint;
        }

        public ObjectId ObjectId { get; }
        public Point3d PickedPoint { get; }
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value)
        {
            Status = status;
            Value = value;
        }

        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }
}
