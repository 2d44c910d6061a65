// Stand-in for the host's ZwSoft.ZwCAD.EditorInput.Editor: a document's command line. Each prompt
// prints its message and takes the next input line (ZwCadHost.Host.NextLine): a point "x,y[,z]", a
// number, a string, a keyword, entity handles in hex (space-separated) or ALL; an empty line is
// Enter, "*Cancel*" or no more input cancels. Window selections use the entities' extents.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.EditorInput
{
    public class Editor
    {
        private readonly Document m_document;
        private ObjectId[] m_implied = new ObjectId[0];
        private Point3d m_lastPoint;
        private ViewTableRecord m_view;

        internal Editor(Document document)
        {
            m_document = document;
        }

        public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;

        /// <summary>
        /// Raised only when a typed point is accepted, once per point. The host raises it
        /// continually as the cursor moves over the drawing.
        /// </summary>
        public event PointMonitorEventHandler PointMonitor;

        public void WriteMessage(string message) => Console.Write(message);

        public void WriteMessage(string message, params object[] parameter) => Console.Write(message, parameter);

        /// <summary>Runs a command now, before returning: the first value is the command, the others answer its prompts.</summary>
        public void Command(params object[] parameter) => ZwCadHost.Host.RunNow(parameter.Select(p => Convert.ToString(p, CultureInfo.InvariantCulture)));

        /// <summary>Nothing to redraw: the stand-in draws nothing.</summary>
        public void UpdateScreen()
        {
        }

        /// <summary>Prints the prompt and reads its answer; null when cancelled.</summary>
        private static string Ask(PromptOptions options)
        {
            Console.Write(options.Text + " ");
            string line = ZwCadHost.Host.NextLine();
            return line == null || line.Trim().Equals("*Cancel*", StringComparison.OrdinalIgnoreCase) ? null : line.Trim();
        }

        internal static bool TryParsePoint(string text, out Point3d point)
        {
            point = Point3d.Origin;
            string[] parts = text.Split(',');
            var values = new double[3];
            if (parts.Length < 2 || parts.Length > 3)
                return false;
            for (int i = 0; i < parts.Length; i++)
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    return false;
            point = new Point3d(values[0], values[1], values[2]);
            return true;
        }

        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));

        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                string line = Ask(options);
                if (line == null)
                    return new PromptPointResult(PromptStatus.Cancel, "", m_lastPoint);
                if (line.Length == 0)
                    return new PromptPointResult(PromptStatus.None, "", m_lastPoint);
                Keyword keyword = options.Keywords.Match(line);
                if (keyword != null)
                    return new PromptPointResult(PromptStatus.Keyword, keyword.GlobalName, m_lastPoint);
                Point3d point;
                if (TryParsePoint(line, out point))
                {
                    m_lastPoint = point;
                    PointMonitor?.Invoke(this, new PointMonitorEventArgs(new InputPointContext(point)));
                    return new PromptPointResult(PromptStatus.OK, "", point);
                }
                Console.WriteLine("Point or option keyword required.");
            }
        }

        public PromptPointResult GetCorner(string message, Point3d basePoint) => GetPoint(new PromptCornerOptions(message, basePoint));

        public PromptPointResult GetCorner(PromptCornerOptions options) => GetPoint(options);

        public PromptResult GetString(string message) => GetString(new PromptStringOptions(message));

        public PromptResult GetString(PromptStringOptions options)
        {
            string line = Ask(options);
            if (line == null)
                return new PromptResult(PromptStatus.Cancel, "");
            if (line.Length == 0)
                return options.UseDefaultValue ? new PromptResult(PromptStatus.OK, options.DefaultValue) : new PromptResult(PromptStatus.None, "");
            Keyword keyword = options.Keywords.Match(line);
            return keyword != null ? new PromptResult(PromptStatus.Keyword, keyword.GlobalName) : new PromptResult(PromptStatus.OK, line);
        }

        public PromptDoubleResult GetDistance(string message) => GetDistance(new PromptDistanceOptions(message));

        /// <summary>
        /// Only a typed number is accepted here. The host also measures a distance from two picked
        /// points.
        /// </summary>
        public PromptDoubleResult GetDistance(PromptDistanceOptions options) =>
            GetNumber(options, options.UseDefaultValue, options.DefaultValue, 1);

        public PromptDoubleResult GetAngle(string message) => GetAngle(new PromptAngleOptions(message));

        /// <summary>The angle typed in degrees, given in radians.</summary>
        public PromptDoubleResult GetAngle(PromptAngleOptions options) =>
            GetNumber(options, options.UseDefaultValue, options.DefaultValue, Math.PI / 180);

        private static PromptDoubleResult GetNumber(PromptNumericalOptions options, bool useDefault, double defaultValue, double factor)
        {
            while (true)
            {
                string line = Ask(options);
                if (line == null)
                    return new PromptDoubleResult(PromptStatus.Cancel, "", 0);
                if (line.Length == 0)
                    return useDefault ? new PromptDoubleResult(PromptStatus.OK, "", defaultValue) : new PromptDoubleResult(PromptStatus.None, "", 0);
                Keyword keyword = options.Keywords.Match(line);
                if (keyword != null)
                    return new PromptDoubleResult(PromptStatus.Keyword, keyword.GlobalName, 0);
                double value;
                if (!double.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    Console.WriteLine("Requires numeric value.");
                else if (value == 0 && !options.AllowZero)
                    Console.WriteLine("Value must be nonzero.");
                else if (value < 0 && !options.AllowNegative)
                    Console.WriteLine("Value must be positive.");
                else
                    return new PromptDoubleResult(PromptStatus.OK, "", value * factor);
            }
        }

        public PromptEntityResult GetEntity(string message) => GetEntity(new PromptEntityOptions(message));

        /// <summary>One entity by its handle.</summary>
        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                string line = Ask(options);
                if (line == null)
                    return new PromptEntityResult(PromptStatus.Cancel, "", ObjectId.Null, Point3d.Origin);
                if (line.Length == 0)
                    return new PromptEntityResult(PromptStatus.None, "", ObjectId.Null, Point3d.Origin);
                Keyword keyword = options.Keywords.Match(line);
                if (keyword != null)
                    return new PromptEntityResult(PromptStatus.Keyword, keyword.GlobalName, ObjectId.Null, Point3d.Origin);
                // There is no pick in this stub. The point returned as picked is the minimum
                // corner of the entity's extents, or the origin for an entity without extents,
                // where the host returns the point actually clicked.
                List<Entity> found = ByHandles(line);
                if (found == null || found.Count != 1)
                    Console.WriteLine("No object found.");
                else if (!options.Allows(found[0]))
                    Console.WriteLine(options.RejectMessage.Trim('\n'));
                else
                    return new PromptEntityResult(PromptStatus.OK, "", found[0].ObjectId, found[0].HasExtents ? found[0].GeometricExtents.MinPoint : Point3d.Origin);
            }
        }

        /// <summary>The entities of the drawing named by hex handles; null when a word is not one.</summary>
        private List<Entity> ByHandles(string line)
        {
            var entities = new List<Entity>();
            foreach (string word in line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long value;
                ObjectId id;
                if (!long.TryParse(word, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)
                    || !m_document.Database.TryGetObjectId(new Handle(value), out id) || !(id.Target is Entity) || id.Target.IsErased)
                    return null;
                entities.Add((Entity)id.Target);
            }
            return entities;
        }

        /// <summary>The entities of model space and the layouts (or of the current space), not erased.</summary>
        private IEnumerable<Entity> Entities(bool currentSpaceOnly)
        {
            Database db = m_document.Database;
            ObjectId current = db.CurrentSpaceId;
            return db.Objects.OfType<Entity>().Where(e => !e.IsErased && e.OwnerId.Target is BlockTableRecord owner && owner.IsLayout
                && (!currentSpaceOnly || e.OwnerId == current));
        }

        private static PromptSelectionResult Result(IEnumerable<Entity> entities, SelectionFilter filter)
        {
            ObjectId[] ids = entities.Where(e => filter == null || filter.Admits(e)).Select(e => e.ObjectId).ToArray();
            return ids.Length == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids));
        }

        public PromptSelectionResult GetSelection() => GetSelection(new PromptSelectionOptions(), null);

        public PromptSelectionResult GetSelection(SelectionFilter filter) => GetSelection(new PromptSelectionOptions(), filter);

        public PromptSelectionResult GetSelection(PromptSelectionOptions options) => GetSelection(options, null);

        /// <summary>The pick set when there is one; else asks for handles or ALL.</summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            if (m_implied.Length > 0)
            {
                PromptSelectionResult picked = Result(m_implied.Where(id => id.Target is Entity && !id.Target.IsErased).Select(id => (Entity)id.Target), filter);
                m_implied = new ObjectId[0];
                if (picked.Status == PromptStatus.OK)
                    return picked;
            }
            while (true)
            {
                string line = Ask(options);
                if (line == null)
                    return new PromptSelectionResult(PromptStatus.Cancel, null);
                if (line.Length == 0)
                    return new PromptSelectionResult(PromptStatus.None, null);
                if (line.Equals("ALL", StringComparison.OrdinalIgnoreCase))
                    return Result(Entities(false), filter);
                List<Entity> found = ByHandles(line);
                if (found != null)
                    return Result(found, filter);
                Console.WriteLine("*Invalid selection*");
            }
        }

        public PromptSelectionResult SelectAll() => SelectAll(null);

        public PromptSelectionResult SelectAll(SelectionFilter filter) => Result(Entities(false), filter);

        public PromptSelectionResult SelectWindow(Point3d pt1, Point3d pt2) => SelectWindow(pt1, pt2, null);

        /// <summary>The entities of the current space lying wholly inside the window (in plan).</summary>
        public PromptSelectionResult SelectWindow(Point3d pt1, Point3d pt2, SelectionFilter filter) =>
            Result(InWindow(pt1, pt2, true), filter);

        public PromptSelectionResult SelectCrossingWindow(Point3d pt1, Point3d pt2) => SelectCrossingWindow(pt1, pt2, null);

        /// <summary>The entities of the current space inside or crossing the window (their extents meet it).</summary>
        public PromptSelectionResult SelectCrossingWindow(Point3d pt1, Point3d pt2, SelectionFilter filter) =>
            Result(InWindow(pt1, pt2, false), filter);

        /// <summary>
        /// Every entity of the current space that has extents is tested against the window, whether
        /// or not it lies in the view. The host's window and crossing selections take only objects
        /// visible on screen.
        /// </summary>
        private IEnumerable<Entity> InWindow(Point3d pt1, Point3d pt2, bool inside)
        {
            Point3d a = pt1.TransformBy(CurrentUserCoordinateSystem), b = pt2.TransformBy(CurrentUserCoordinateSystem);
            double minX = Math.Min(a.X, b.X), maxX = Math.Max(a.X, b.X), minY = Math.Min(a.Y, b.Y), maxY = Math.Max(a.Y, b.Y);
            foreach (Entity entity in Entities(true).Where(e => e.HasExtents))
            {
                Extents3d box = entity.GeometricExtents;
                bool hit = inside
                    ? box.MinPoint.X >= minX && box.MaxPoint.X <= maxX && box.MinPoint.Y >= minY && box.MaxPoint.Y <= maxY
                    : box.MinPoint.X <= maxX && box.MaxPoint.X >= minX && box.MinPoint.Y <= maxY && box.MaxPoint.Y >= minY;
                if (hit)
                    yield return entity;
            }
        }

        /// <summary>True once a command has read the pick set; the next command starts with it cleared.</summary>
        internal bool PickSetRead { get; private set; }

        /// <summary>The pick set: the entities selected before the command; a read outside a command leaves it.</summary>
        public PromptSelectionResult SelectImplied()
        {
            PickSetRead |= ZwCadHost.Host.CommandRunning;
            ObjectId[] ids = m_implied.Where(id => id.Target is Entity && !id.Target.IsErased).ToArray();
            return ids.Length == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids));
        }

        public void SetImpliedSelection(ObjectId[] selectedObjects)
        {
            m_implied = (ObjectId[])(selectedObjects ?? new ObjectId[0]).Clone();
            PickSetRead = false;
        }

        public void SetImpliedSelection(SelectionSet selectionSet) => SetImpliedSelection(selectionSet?.GetObjectIds());

        /// <summary>Asks for a selection and makes it the pick set (the host's SELECT before a command).</summary>
        internal void SelectPickSet()
        {
            SetImpliedSelection(new ObjectId[0]);
            PromptSelectionResult result = GetSelection();
            if (result.Status == PromptStatus.OK)
                m_implied = result.Value.GetObjectIds();
        }

        /// <summary>The view shown: the drawing's extents until a view is set.</summary>
        public ViewTableRecord GetCurrentView()
        {
            if (m_view == null)
            {
                Database db = m_document.Database;
                bool empty = db.Extmin.X > db.Extmax.X;
                // With an empty drawing (Extmin.X above Extmax.X), the view becomes 420 by 297
                // centred at (210, 148.5). The host instead returns the view actually on screen.
                Point3d min = empty ? Point3d.Origin : db.Extmin, max = empty ? new Point3d(420, 297, 0) : db.Extmax;
                m_view = new ViewTableRecord
                {
                    CenterPoint = new Point2d((min.X + max.X) / 2, (min.Y + max.Y) / 2),
                    Width = Math.Max(max.X - min.X, 1),
                    Height = Math.Max(max.Y - min.Y, 1)
                };
            }
            return Copy(m_view);
        }

        public void SetCurrentView(ViewTableRecord value) => m_view = Copy(value);

        private static ViewTableRecord Copy(ViewTableRecord view) => new ViewTableRecord
        {
            CenterPoint = view.CenterPoint, Width = view.Width, Height = view.Height, Target = view.Target,
            ViewDirection = view.ViewDirection, ViewTwist = view.ViewTwist
        };

        /// <summary>Drags the jig: one sample per input line; the point (or keyword) ends the drag.</summary>
        public PromptResult Drag(Jig jig)
        {
            var prompts = new JigPrompts(this);
            SamplerStatus status = jig.CallSampler(prompts);
            PromptResult result = prompts.Result ?? new PromptResult(PromptStatus.Cancel, "");
            if (status == SamplerStatus.Cancel || result.Status == PromptStatus.Cancel)
                return new PromptResult(PromptStatus.Cancel, "");
            jig.CallUpdate();
            // a point drag answers with its point, as the callers read it (PromptPointResult)
            PromptPointResult point = result as PromptPointResult;
            return point != null ? new PromptPointResult(point.Status, point.StringResult, point.Value) : new PromptResult(result.Status, result.StringResult);
        }
    }

    public delegate void PointMonitorEventHandler(object sender, PointMonitorEventArgs e);

    public class PointMonitorEventArgs : EventArgs
    {
        internal PointMonitorEventArgs(InputPointContext context)
        {
            Context = context;
        }

        public InputPointContext Context { get; }
    }

    public class InputPointContext
    {
        internal InputPointContext(Point3d point)
        {
            ComputedPoint = point;
            RawPoint = point;
        }

        /// <summary>
        /// Both points are the typed point in this stub. The host's computed point has object snaps
        /// and other input aids applied, while its raw point does not.
        /// </summary>
        public Point3d ComputedPoint { get; }
        public Point3d RawPoint { get; }
    }
}
