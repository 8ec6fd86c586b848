/*
 * Holds three internal settings fields: the class-name suffix defaults to "DOType", and both paths
 * start as null.
 */
namespace TorlaTra{
    class CSharpEntityClassGenerationOptions
    {
        internal string saveInDirectory = null;
        internal string classNameSuffix = "DOType";
        internal string saveToFile = null;
    }
}
