// Stand-in for the core extension's audit mark object: the data of a mark of the drawing, read into
// memory; ReDraw writes the changed text, state and index back onto the mark.
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace MelleRiaExtent
{
    public class CEMAuditMark
    {
        public CEMAuditMark(ObjectId id)
        {
            AuditMarkEntity mark = MelleRiaExtentAPI.Get<AuditMarkEntity>(id);
            ID = id;
            Guid = mark.Guid;
            FlagIndex = mark.FlagIndex;
            AuditContent = mark.AuditContent;
            AuditContentResponse = mark.AuditContentResponse;
            OpinionState = mark.OpinionState;
            IsLead = mark.IsLead;
            IsRect = mark.IsRect;
            InsertPt = mark.InsertPt;
            InsertExtentPt = mark.InsertExtentPt;
            InsertDiagonalPt = mark.InsertDiagonalPt;
            RectMinPt = mark.RectMinPt;
            RectMaxPt = mark.RectMaxPt;
        }

        public ObjectId ID { get; }
        public string Guid { get; }
        public string FlagIndex { get; set; }
        public string AuditContent { get; set; }
        public string AuditContentResponse { get; set; }
        public string OpinionState { get; set; }
        public bool IsLead { get; }
        public bool IsRect { get; }

        /// <summary>The leader's start (the point marked); for a box mark its lower-left corner.</summary>
        public Point3d InsertPt { get; }

        /// <summary>The leader's end; for a box mark its lower-left corner.</summary>
        public Point3d InsertExtentPt { get; }

        /// <summary>For a box mark its upper-right corner; for a leader its start.</summary>
        public Point3d InsertDiagonalPt { get; }

        public Point3d RectMinPt { get; }
        public Point3d RectMaxPt { get; }

        /// <summary>Writes the index, text and state onto the mark of the id.</summary>
        public void ReDraw(ObjectId id)
        {
            MelleRiaExtentAPI.Run(id.Database, trans =>
            {
                var mark = (AuditMarkEntity)trans.GetObject(id, OpenMode.ForWrite);
                mark.FlagIndex = FlagIndex;
                mark.AuditContent = AuditContent;
                mark.AuditContentResponse = AuditContentResponse;
                mark.OpinionState = OpinionState;
            });
        }
    }
}
