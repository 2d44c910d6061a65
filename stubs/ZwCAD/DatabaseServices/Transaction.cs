// Stand-in for the host's transactions (ZwSoft.ZwCAD.DatabaseServices): a transaction hands out the
// drawing's objects; disposed without Commit it puts back what was opened for write and drops the
// objects it added.
using System;
using System.Collections.Generic;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public class Transaction : IDisposable
    {
        private readonly Dictionary<DBObject, DBObject> m_kept = new Dictionary<DBObject, DBObject>();
        private readonly List<DBObject> m_added = new List<DBObject>();
        private readonly long m_firstHandle;
        private bool m_done;

        internal Transaction(TransactionManager manager)
        {
            TransactionManager = manager;
            m_firstHandle = manager.Database.HandSeed;
        }

        public TransactionManager TransactionManager { get; }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            DBObject obj = id.Target;
            if (obj == null)
                throw new InvalidOperationException(id.IsNull ? "eNullObjectId" : "eUnknownHandle");
            if (obj.IsErased && !openErased)
                throw new InvalidOperationException("eWasErased");
            // The forceOpenOnLockedLayer argument is ignored and no layer lock is checked. The
            // host throws eOnLockedLayer when an entity on a locked layer is opened for write
            // without that flag.
            if (mode == OpenMode.ForWrite)
                Keep(obj);
            return obj;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (add && !m_added.Contains(obj))
                m_added.Add(obj);
        }

        /// <summary>Remembers the object as it is before the first change, to put it back on abort.</summary>
        internal void Keep(DBObject obj)
        {
            if (obj.ObjectId.IsNull || m_kept.ContainsKey(obj) || m_added.Contains(obj))
                return;
            var before = (DBObject)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(obj.GetType());
            DBObject.CopyFields(obj, before, true);
            m_kept[obj] = before;
        }

        public void Commit()
        {
            if (m_done)
                return;
            m_done = true;
            Transaction outer = TransactionManager.Pop(this);
            if (outer == null)
            {
                if (m_kept.Count > 0 || m_added.Count > 0)
                    TransactionManager.Database.Modified = true;
                return;
            }
            foreach (KeyValuePair<DBObject, DBObject> kept in m_kept)
                if (!outer.m_kept.ContainsKey(kept.Key))
                    outer.m_kept[kept.Key] = kept.Value;
            outer.m_added.AddRange(m_added);
        }

        public void Abort()
        {
            if (m_done)
                return;
            m_done = true;
            TransactionManager.Pop(this);
            foreach (KeyValuePair<DBObject, DBObject> kept in m_kept)
                DBObject.CopyFields(kept.Value, kept.Key, false);
            foreach (DBObject obj in m_added)
                obj.Database?.RemoveObject(obj);
            TransactionManager.Database.RemoveObjectsFrom(m_firstHandle);
        }

        public void Dispose() => Abort();
    }

    public class TransactionManager
    {
        private readonly List<Transaction> m_open = new List<Transaction>();

        internal TransactionManager(Database database)
        {
            Database = database;
        }

        internal Database Database { get; }

        public Transaction TopTransaction => m_open.Count == 0 ? null : m_open[m_open.Count - 1];

        public Transaction StartTransaction()
        {
            var transaction = new Transaction(this);
            m_open.Add(transaction);
            return transaction;
        }

        /// <summary>
        /// With no open transaction this call does nothing in this stub; the host throws
        /// eNoActiveTransactions instead.
        /// </summary>
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) => TopTransaction?.AddNewlyCreatedDBObject(obj, add);

        /// <summary>Takes the transaction off the stack; gives the one below it, if any.</summary>
        internal Transaction Pop(Transaction transaction)
        {
            // Any open transaction can end here, not only the innermost one. The host refuses to
            // commit or abort a transaction that is not the top one.
            m_open.Remove(transaction);
            return TopTransaction;
        }
    }
}
