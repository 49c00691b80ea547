/*
 * Keeps a command's parameters in an ordered list, which is the order they are bound in by
 * position. Every path that adds, inserts or replaces an entry goes through adopt, which casts to
 * RdmParameter and points the parameter at the owning command so it can later reach that command's
 * statement. Name lookups scan the list for the first exact, case-sensitive match. The name-based
 * members that need a hit throw IndexOutOfRangeException when there is none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace Garrovia.Rdm
{
    /// <summary>
    /// The parameters of an <see cref="RdmCommand"/>, bound by position in this order. It holds
    /// <see cref="RdmParameter"/> only.
    /// </summary>
    public sealed class RdmParameterCollection : DbParameterCollection
    {
        /// <summary>
        /// Handed to each parameter by adopt; it is the command passed in at construction.
        /// </summary>
        private RdmCommand myCommand;
        private List<RdmParameter> myParameters = new List<RdmParameter>();

        /// <summary>
        /// Creates the empty collection of a command.
        /// </summary>
        /// <param name="command">The command the parameters belong to.</param>
        public RdmParameterCollection(RdmCommand command)
        {
            myCommand = command;
        }

        /// <summary>
        /// Gets or sets the parameter at an index.
        /// </summary>
        public new RdmParameter this[int index]
        {
            get
            {
                return myParameters[index];
            }
            set
            {
                SetParameter(index, value);
            }
        }

        /// <summary>
        /// Gets or sets the parameter of a name.
        /// </summary>
        public new RdmParameter this[string parameterName]
        {
            get
            {
                return (RdmParameter)GetParameter(parameterName);
            }
            set
            {
                SetParameter(parameterName, value);
            }
        }

        public override int Count
        {
            get
            {
                return myParameters.Count;
            }
        }

        public override object SyncRoot
        {
            get
            {
                return ((ICollection)myParameters).SyncRoot;
            }
        }

        /// <summary>
        /// Adds a parameter at the end.
        /// </summary>
        /// <returns>The parameter added.</returns>
        public RdmParameter Add(RdmParameter value)
        {
            Add((object)value);
            return value;
        }

        public override int Add(object value)
        {
            // adopt runs before the list changes, so a value of the wrong type throws without
            // being added. The returned index is the new last position, for example 2 after two
            // earlier parameters.
            myParameters.Add(adopt(value));
            return myParameters.Count - 1;
        }

        public override void AddRange(Array values)
        {
            // Each element is added on its own, so an element of the wrong type throws after the
            // ones before it are already in the list.
            foreach (object value in values)
            {
                Add(value);
            }
        }

        public override void Clear()
        {
            myParameters.Clear();
        }

        public override bool Contains(object value)
        {
            return IndexOf(value) >= 0;
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)myParameters).CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return myParameters.GetEnumerator();
        }

        public override int IndexOf(object value)
        {
            // The cast throws for anything but an RdmParameter; null passes the cast and gives -1.
            return myParameters.IndexOf((RdmParameter)value);
        }

        public override int IndexOf(string parameterName)
        {
            // Uses ordinal ==, so "@Id" and "@id" differ; with duplicate names the first one wins.
            return myParameters.FindIndex(p => p.ParameterName == parameterName);
        }

        public override void Insert(int index, object value)
        {
            myParameters.Insert(index, adopt(value));
        }

        public override void Remove(object value)
        {
            // Removal leaves the parameter's Command as it was.
            myParameters.Remove((RdmParameter)value);
        }

        public override void RemoveAt(int index)
        {
            myParameters.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            // A name that no parameter has throws from indexOfName instead of doing nothing.
            RemoveAt(indexOfName(parameterName));
        }

        protected override DbParameter GetParameter(int index)
        {
            return myParameters[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            return myParameters[indexOfName(parameterName)];
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            // The replaced parameter is dropped from the list and keeps its Command.
            myParameters[index] = adopt(value);
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            myParameters[indexOfName(parameterName)] = adopt(value);
        }

        /// <summary>
        /// The parameter, which learns its command; another type is an InvalidCastException.
        /// </summary>
        private RdmParameter adopt(object value)
        {
            RdmParameter parameter = (RdmParameter)value;
            // Without this link the parameter could not build its RSQL parameter, which reads the
            // command's statement.
            parameter.Command = myCommand;
            return parameter;
        }

        private int indexOfName(string parameterName)
        {
            int index = IndexOf(parameterName);
            if (index < 0)
            {
                // Thrown for a lookup, removal or assignment by a name that no parameter has.
                throw new IndexOutOfRangeException("No parameter named '" + parameterName + "'");
            }
            return index;
        }
    }
}
