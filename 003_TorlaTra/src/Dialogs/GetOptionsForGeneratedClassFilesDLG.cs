/*
 * Dialog hosting the options control for generated class files. It exposes the control's file name
 * and class name suffix for reading and writing, and its directory name for reading only.
 */
namespace TorlaTra.Dialogs
{
    internal class GetOptionsForGeneratedClassFilesDLG : TorlaTra.Dialogs.BaseDialog
    {
        // Constructors
        internal GetOptionsForGeneratedClassFilesDLG()
            : base(new GetOptionsForGeneratedClassFilesUserControl())
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_GET_OPTIONS_FOR_GENERATED_CLASS_FILES;
        }
        internal string FileName
        {
            // Each property casts the base dialog's UserControl to the control type passed in the
            // constructor, and reads or writes through it.
            get { return ((GetOptionsForGeneratedClassFilesUserControl)UserControl).FileName; }
            set { ((GetOptionsForGeneratedClassFilesUserControl)UserControl).FileName = value; }
        }
        internal string ClassNameSuffix
        {
            get { return ((GetOptionsForGeneratedClassFilesUserControl)UserControl).ClassNameSuffix; }
            set { ((GetOptionsForGeneratedClassFilesUserControl)UserControl).ClassNameSuffix = value; }
        }
        internal string DirectoryName
        {
            get { return ((GetOptionsForGeneratedClassFilesUserControl)UserControl).DirectoryName; }
        }
    }
}
