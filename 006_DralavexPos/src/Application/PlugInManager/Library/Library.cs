/*
 * Lists the exported plug-in files kept in a Library subfolder of the application's data
 * directory, and creates that folder the first time its path is asked for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dralavex.Pos.Application.Library;

namespace Dralavex.Pos.Application.Library
{
    public class Library
    {
	private static string LibraryFolder
	{
	    get
	    {
		string folder = Dralavex.Pos.Application.Application.Instance.DataDirectory + "\\" + "Library";

		if (Directory.Exists(folder) == false)
		{
		    Directory.CreateDirectory(folder);
		}

		return folder;
	    }
	}

	public static List<ExportedPlugInData> Scan()
	{
	    List<ExportedPlugInData> epds = new List<ExportedPlugInData>();

	    string[] files = Directory.GetFiles(LibraryFolder);
	    foreach (string file in files)
	    {
		if (file.EndsWith(ExportedPlugInData.Extension))
		{
		    ExportedPlugInData ed = ExportedPlugInData.Load(file);
		    // Load returns null for a file it cannot read, and such files are skipped, so one bad
		    // file does not stop the scan.
		    if (ed != null)
		    {
			epds.Add(ed);
		    }
		}
	    }

	    return epds;
	}

    }
}
