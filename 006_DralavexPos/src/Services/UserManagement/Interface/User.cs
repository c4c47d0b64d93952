using System;

namespace Dralavex.Pos.Services.UserManagement.Interface
{
	/// <summary>
	/// The copy of a user handed to plug-ins: its name and image data.
	/// </summary>
	[Serializable]
	public class User
	{
		private string name;
		private byte[] imageByteStream;

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public byte[] ImageByteStream
		{
			get { return imageByteStream; }
			set { imageByteStream = value; }
		}
	}
}
