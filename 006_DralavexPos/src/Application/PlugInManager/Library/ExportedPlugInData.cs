/*
 * Writes and reads an exported plug-in file: a two-byte format version (4, 0), the plug-in's
 * reference name and version, a display name, a description, an optional PNG image and the
 * serialized plug-in graph, in that order. Save takes these fields from its arguments, and Load
 * reads them back in the same order into a new instance. The PlugInDescriptor property then
 * matches the stored reference name and version against the plug-in manager's available plug-ins.
 * Both methods write failures to the console and do not rethrow, and Load returns null in that
 * case.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Dralavex.Pos.GuiServices;
using Dralavex.Pos.Interfaces.Unit.Graph.PlugIn;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.PlugInManager;
using Dralavex.Pos.PlugInManager.PlugInDescriptor;

namespace Dralavex.Pos.Application.Library
{
    public class ExportedPlugInData
    {
	private string referenceName;
	private int version;
	private string name;
	private string description;
	private Image image;
	private PlugInGraph plugInGraph;
	

	/// <summary>
	/// File extension without the dot; Library keeps only file names ending in it.
	/// </summary>
	public static readonly string Extension = "slpd";


	public string Name
	{
	    get
	    {
		return name;
	    }
	}

	public string Description
	{
	    get
	    {
		return description;
	    }
	}

	public Image Image
	{
	    get
	    {
		return image;
	    }
	}

	public PlugInGraph PlugInGraph
	{
	    get
	    {
		return plugInGraph;
	    }
	}

	/// <summary>
	/// Returns the first available plug-in whose reference name matches. A stored version of 0
	/// accepts any version; otherwise the versions must be equal, so a stored 3 matches only a
	/// descriptor with Version 3. Returns null when nothing matches.
	/// </summary>
	public PlugInDescriptor PlugInDescriptor
	{
	    get
	    {
		// Get the matching plug-in from the plug-in manager.
		foreach (PlugInDescriptor descriptor in Dralavex.Pos.PlugInManager.PlugInManager.Loader.AvailablePlugIns)
		{
		    if (this.referenceName == descriptor.ReferenceName)
		    {
			if ((version == 0) || (version == descriptor.Version))
			{
			    return descriptor;
			}
		    }
		}

		return null;
	    }
	}

	public static void Save(string file, string name, Image image, string description, PlugInGraph plugInGraph)
	{
	    Stream stream = null;
	    
	    try
	    {
		//open file
		stream = File.Open(file, FileMode.Create);

		//file format version
		stream.WriteByte(4);
		stream.WriteByte(0);

		stream.WriteString(plugInGraph.PlugIn.Name);
		stream.Write32Bit(plugInGraph.PlugIn.Version);
		
		//name
		stream.WriteString(name);
		
		//description
		stream.WriteString((description != null) ? description : "");
		
		//image
		if (image != null)
		{
		    MemoryStream memoryStream = new MemoryStream();
		    image.Save(memoryStream, ImageFormat.Png);
		    byte[] buffer = memoryStream.ToArray();
		    stream.WriteBinaryBlock(buffer);
		}
		else
		{
		    // An empty block keeps the field order fixed, and Load reads its zero length as no
		    // image.
		    stream.WriteEmptyBinaryBlock();
		}

		//plug-in graph
		byte[] data = SerializationUtillity.Serialize(plugInGraph);
		stream.WriteBinaryBlock(data);
	    }
	    catch (Exception exception)
	    {
		Console.WriteLine("Error saving exported plug-in data to file '{0}':", file);
		Console.WriteLine(exception.GetType().ToString());
		Console.WriteLine(exception.Message);
		Console.WriteLine(exception.StackTrace);
		// The caller cannot tell a failed save, so a partly written file is removed and the user is told.
		if (stream != null)
		{
		    stream.Close();
		    // Closing the stream first releases the file handle so the partly written file can be
		    // deleted.
		    File.Delete(file);
		}
		System.Windows.Forms.MessageBox.Show(String.Format("The file '{0}' could not be saved.", file));
	    }
	    finally
	    {
		//close stream
		if (stream != null)
		{
		    stream.Close();
		}
	    }


	}

	public static ExportedPlugInData Load(string file)
	{
	    Stream stream = null;
	    
	    try
	    {
		//open file
		stream = File.Open(file, FileMode.Open);

		ExportedPlugInData retValue = new ExportedPlugInData();

		byte majorVesion = (byte)stream.ReadByte();
		byte minorVesion = (byte)stream.ReadByte();
		// Any version other than 4.0 is refused, and the finally block still closes the stream.
		if (majorVesion != 4 || minorVesion != 0)
		{
		    System.Windows.Forms.MessageBox.Show(String.Format("The file has been saved by a newer version of XO Smart Link and cannot be opened."));
		    return null;
		}

		retValue.referenceName = stream.ReadString();
		// Read as unsigned and cast back to int, matching the Write32Bit call in Save.
		retValue.version = (int)stream.ReadU32();
		//name
		retValue.name = stream.ReadString();
		
		//description
		retValue.description = stream.ReadString();
		
		//image
		byte[] buffer = stream.ReadBinaryBlock();
		if ((buffer != null) && (buffer.Length > 0))
		{
		    MemoryStream memoryStream = new MemoryStream(buffer);
		    // GDI+ reads an image's stream for the image's lifetime, so a copy is kept and the
		    // stream closed.
		    using (Image streamImage = Image.FromStream(memoryStream))
		    {
			retValue.image = new Bitmap(streamImage);
		    }
		    memoryStream.Close();
		}

		//plug-in graph
		buffer = stream.ReadBinaryBlock();
		retValue.plugInGraph = (PlugInGraph)SerializationUtillity.Deserialize(buffer);
		retValue.plugInGraph.PlugIn.UpdateToCompareOnDate();

		return retValue;
	    }
	    catch (Exception exception)
	    {
		Console.WriteLine("Error reading exported plug-in data from file '{0}':", file);
		Console.WriteLine(exception.GetType().ToString());
		Console.WriteLine(exception.Message);
		Console.WriteLine(exception.StackTrace);
		return null;
	    }
	    finally
	    {
		//close stream
		if (stream != null)
		{
		    stream.Close();
		}
	    }
	}
    }
}
