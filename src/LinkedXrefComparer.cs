using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// Compares linked xrefs by their ObjectId only.
    /// </summary>
    public class LinkedXrefComparer : IEqualityComparer<LinkedXref>
    {
        #region IEqualityComparer<LinkedXref> 成员

        public bool Equals(LinkedXref x, LinkedXref y)
        {
            // Null arguments are rejected with an exception instead of being treated as equal or
            // unequal.
            if (x==null||y==null)
            {
                throw new Exception("参照对象不存在！");
            }

            if (x.Id == y.Id)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public int GetHashCode(LinkedXref obj)
        {
            if (obj == null)
                throw new Exception("参照对象不存在！");

            // Hashes by parsing the number between the first pair of parentheses in the ObjectId's
            // text; the text must contain that pair and a value that fits a long, or this throws.
            string tmpStr=obj.Id.ToString();
            int pos1 = tmpStr.IndexOfAny(new char[2] { '(', ')' }) + 1;
            int pos2 = tmpStr.IndexOfAny(new char[2] { '(', ')' }, pos1);
            return long.Parse(tmpStr.Substring(pos1, pos2 - pos1)).GetHashCode();
        }

        #endregion
    }
}
