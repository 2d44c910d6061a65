/*
 * Holds the ObjectId of a linked external reference in one public field.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// 链接的外部参照
    /// </summary>
    public class LinkedXref
    {
        public ObjectId Id;
    }
}
