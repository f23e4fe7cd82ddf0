/*
 * Declares the BGMType enum in the HDSound namespace, with no values.
 */
namespace HDSound
{
    public enum BGMType
    {
    }
}
