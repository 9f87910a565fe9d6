/*
 * Abstract base for a record-oriented data source: a cursor over numbered records, with field
 * access by position or symbol, record locking, append, delete and close. Each member is virtual
 * and returns an inert default (false, zero, NIL or an empty string), and the class holds no
 * state. A subclass overrides only what its store supports. A caller cannot tell an unsupported
 * call from a failed one, since both give false.
 */
#pragma warning disable 1591

using Vulcan;

namespace CalvaVex.Classmate
{
    public abstract class IDataServer
    {
        public IDataServer()
        {
        }

        public virtual bool Bof { get { return false; } }

        public virtual bool Lock(uint dwRecord, uint dwTry)
        {
            return false;
        }

        public virtual bool Append(bool lReleaseLocks)
        {
            return false;
        }

        public virtual bool Eof { get { return false; } }
        public virtual bool Deleted { get { return false; } }
        public virtual int LastRec { get { return 0; } }
        public virtual uint FCount { get { return 0; } }
        public virtual int RowCount { get { return 0; } }

        public virtual uint FieldPos(string sField)
        {
            return 0;
        }

        public virtual int RecNo { get { return 0; } }

        public virtual bool Delete()
        {
            return false;
        }

        public virtual bool Close()
        {
            return false;
        }

        /// <summary>
        /// The default argument lets callers omit the record, and the base ignores it either way.
        /// </summary>
        public virtual bool RLock(__Usual dwRecord = default)
        {
            return false;
        }

        public virtual bool Goto(uint dwRecord)
        {
            return false;
        }

        public virtual bool Unlock(__Usual dwRecord = default)
        {
            return false;
        }

        /// <summary>
        /// Returns NIL rather than throwing, so an out-of-range or unsupported field read still
        /// yields a value.
        /// </summary>
        public virtual __Usual FieldGet(uint dwField)
        {
            __Usual uResult = __Usual._NIL;
            return uResult;
        }

        public virtual __Usual FieldGetSym(__Symbol syField)
        {
            __Usual uResult = __Usual._NIL;
            return uResult;
        }

        public virtual bool FieldPut(uint dwField, __Usual uValue)
        {
            return false;
        }

        public virtual string FieldName(uint dwField)
        {
            return "";
        }

        public virtual int FieldTypeUsual(uint dwField)
        {
            return 0;
        }

        public virtual int FieldWidth(uint dwField)
        {
            return 0;
        }

        public virtual bool GoTop()
        {
            return false;
        }

        public virtual bool GoBottom()
        {
            return false;
        }

        public virtual bool Skip(int nSkip)
        {
            return false;
        }

        /// <summary>
        /// Has no return value, so unlike the other actions it cannot report that it is
        /// unsupported.
        /// </summary>
        public virtual void Refresh()
        {
            return;
        }
    }
}
