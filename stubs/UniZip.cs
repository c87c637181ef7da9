// Stand-in for the UniZip plug-in: Unzip extracts every entry of an archive into a folder
// with System.IO.Compression, counting EntriesTotal and EntriesExtracted as it goes.
using System.IO;
using System.IO.Compression;
using UnityEngine;

public class UniZip : MonoBehaviour
{
    public int EntriesTotal, EntriesExtracted;

    public void Unzip(string file, string folder)
    {
        using (ZipArchive archive = ZipFile.OpenRead(file))
        {
            EntriesTotal = archive.Entries.Count;
            EntriesExtracted = 0;
            foreach (ZipArchiveEntry entree in archive.Entries)
            {
                string chemin = Path.Combine(folder, entree.FullName);
                Directory.CreateDirectory(Path.GetDirectoryName(chemin));
                if (entree.Name != "")
                    entree.ExtractToFile(chemin, true);
                EntriesExtracted++;
            }
        }
    }
}
