// Stand-in for the StandaloneFileBrowser plug-in (SFB): the folder panel is a Windows Forms
// FolderBrowserDialog (under Mono it needs an X display, Xvfb will do).
using System.Windows.Forms;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;
    }

    public static class StandaloneFileBrowser
    {
        // The chosen folder after OK; none after Cancel.
        public static string[] OpenFolderPanel(string title, string directory, bool multiselect)
        {
            using (FolderBrowserDialog dialogue = new FolderBrowserDialog { Description = title, SelectedPath = directory })
                return dialogue.ShowDialog() == DialogResult.OK ? new[] { dialogue.SelectedPath } : new string[0];
        }
    }
}
