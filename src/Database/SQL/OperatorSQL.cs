/*
 * The comparisons a condition can use, from equality to LIKE, IN and IS NULL.
 */
namespace BrireRen.Database.SQL
{
    public enum OperatorSQL
    {
        Equal,
        NotEqual,
        LessThan,
        GreaterThan,
        LessThanEqualTo,
        GreaterThanEqualTo,
        Like,
        In,
        IsNull
    }
}
