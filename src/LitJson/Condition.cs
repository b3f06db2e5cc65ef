/*
 * Internal enum of five LitJson conditions, implicitly numbered 0 to 4.
 */
namespace LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
