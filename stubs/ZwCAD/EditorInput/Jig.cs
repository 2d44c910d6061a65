// Stand-in for the host's ZwSoft.ZwCAD.EditorInput jigs: Editor.Drag asks the jig to sample the
// next input line and, when a point or keyword is given, to update its entity.
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.EditorInput
{
    public enum SamplerStatus
    {
        OK = 0, NoChange = 1, Cancel = 2
    }

    [Flags]
    public enum UserInputControls
    {
        Accept3dCoordinates = 0x80, NullResponseAccepted = 1, NoZeroResponseAccepted = 2, NoNegativeResponseAccepted = 4,
        DoNotEchoCancelForCtrlC = 8, DoNotUpdateLastPoint = 0x10, NoDwgLimitsChecking = 0x20, GovernedByOrthoMode = 0x100,
        GovernedByUCSDetect = 0x200, NoZDirectionOrtho = 0x400, UseBasePointElevation = 0x800, AcceptMouseUpAsPoint = 0x1000,
        AnyBlankTerminatesInput = 0x2000, InitialBlankTerminatesInput = 0x4000, AcceptOtherInputString = 0x8000
    }

    public abstract class JigPromptOptions : PromptOptions
    {
        protected JigPromptOptions() : base("") { }

        public UserInputControls UserInputControls { get; set; }
    }

    public class JigPromptPointOptions : JigPromptOptions
    {
        public JigPromptPointOptions() { }

        public JigPromptPointOptions(string message)
        {
            Message = message;
        }

        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
    }

    public class JigPrompts
    {
        private readonly Editor m_editor;

        internal JigPrompts(Editor editor)
        {
            m_editor = editor;
        }

        internal PromptResult Result { get; private set; }

        /// <summary>The next line as a point or keyword; a keyword keeps the last point.</summary>
        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            // The prompt is read once as a whole line through Editor.GetPoint, and only the
            // NullResponseAccepted flag is passed on. The host instead samples the cursor on every
            // mouse move while dragging, and uses BasePoint and UseBasePoint to draw a rubber-band
            // line.
            var prompt = new PromptPointOptions(options.Message) { AllowNone = (options.UserInputControls & UserInputControls.NullResponseAccepted) != 0 };
            prompt.Keywords.AddRange(options.Keywords);
            PromptPointResult result = m_editor.GetPoint(prompt);
            Result = result;
            return result;
        }
    }

    public abstract class Jig
    {
        internal abstract SamplerStatus CallSampler(JigPrompts prompts);
        internal abstract bool CallUpdate();
    }

    public abstract class EntityJig : Jig
    {
        protected EntityJig(Entity entity)
        {
            Entity = entity;
        }

        protected Entity Entity { get; }

        protected abstract SamplerStatus Sampler(JigPrompts prompts);

        protected abstract bool Update();

        internal override SamplerStatus CallSampler(JigPrompts prompts) => Sampler(prompts);

        internal override bool CallUpdate() => Update();
    }
}
