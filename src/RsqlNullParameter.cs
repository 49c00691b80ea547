/*
 * Marks a statement argument as SQL NULL and binds it through the statement's null binder; every
 * value accessor inherited from RsqlParameter still throws.
 */
using System;

namespace Garrovia.Rdm.Sql
{
    public class RsqlNullParameter:RsqlParameter
    {
        public RsqlNullParameter(RsqlStatement stmt, String parameterName):base(stmt, parameterName)
        {
            AssignMethod= stmt.AssignNullParam;
        }

        public override bool Null
        {
            get
            {
                return true;
            }
        }
    }
}
