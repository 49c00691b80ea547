/*
 * Base for statement arguments. It keeps the owning statement, the parameter name and the delegate
 * that binds the value, and subclasses override only the conversions their data supports.
 * RsqlStatement.Execute invokes AssignMethod for each parameter in array order, so a subclass must
 * set it in its constructor. Accessors a subclass leaves alone throw InvalidCastException.
 */
using System;
using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql
{
    public class RsqlParameter
    {
        private RsqlStatement myStatement;
        private String myParameterName;
        /// <summary>
        /// Binder chosen by the subclass constructor; Execute invokes it as AssignMethod(position,
        /// this), with positions starting at 1.
        /// </summary>
        private AssignMethod myAssignMethod;

        public RsqlParameter(RsqlStatement stmt, String name)
        {
            Statement = stmt;
            ParameterName = name;
        }

        public RsqlStatement Statement
        {
            get
            {
                return myStatement;
            }          
            private set
            {
                myStatement = value;
            }
        }

        public String ParameterName
        {
            get
            {
                return myParameterName;
            }
            set
            {
                // A null name is stored as an empty string, and the constructor goes through this
                // setter, so ParameterName never returns null.
                myParameterName = value == null ? "" : value;
            }
        }

        public AssignMethod AssignMethod
        {
            get
            {
                return myAssignMethod;
            }
            set
            {
                myAssignMethod = value;
            }
        }

        public virtual bool Null
        {
            get
            {
                return false;
            }
        }

        public virtual String AsString()
        {
            throw new InvalidCastException();
        }

        public virtual byte[] AsBytes()
        {
            throw new InvalidCastException();
        }

        public virtual bool AsBoolean()
        {
            throw new InvalidCastException();
        }

        public virtual sbyte AsSByte()
        {
            throw new InvalidCastException();
        }

        public virtual short AsInt16()
        {
            throw new InvalidCastException();
        }

        public virtual int AsInt32()
        {
            throw new InvalidCastException();
        }

        public virtual Int64 AsInt64()
        {
            throw new InvalidCastException();
        }

        public virtual float AsSingle()
        {
            throw new InvalidCastException();
        }

        public virtual double AsDouble()
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Dates and times are exchanged as int and timestamps as TimestampVal, not DateTime; each
        /// subclass decides how its value maps onto them.
        /// </summary>
        public virtual int AsDate()
        {
            throw new InvalidCastException();
        }

        public virtual int AsTime()
        {
            throw new InvalidCastException();
        }

        public virtual TimestampVal AsTimestamp()
        {
            throw new InvalidCastException();
        }

        public virtual Guid AsGuid()
        {
            throw new InvalidCastException();
        }

        public virtual decimal AsDecimal()
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Execute calls this when SqlParamData returns sNEEDDATA and NextParameter points at this
        /// parameter; only subclasses that send data during execution override it.
        /// </summary>
        public virtual void SendDataAtExec(RsqlStatement stmt)
        {
            throw new InvalidOperationException();
        }
    }
}
