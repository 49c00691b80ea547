/*
 * Stores a float column's value as a double, inheriting every conversion from its base.
 */
namespace Garrovia.Rdm.Sql
{
    public class RsqlFloatColumn : RsqlDoubleColumn
    {
        public RsqlFloatColumn(double data) : base(data)
        {
        }
    }
}
