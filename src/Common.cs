/*
 * Defines a callback that receives a parameter's ushort number and the parameter.
 */
namespace Garrovia.Rdm.Sql
{
    public delegate void AssignMethod(ushort parameterNumber, RsqlParameter parameter);
}
