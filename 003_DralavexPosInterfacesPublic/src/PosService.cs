/*
 * Pairs a name with any object so it can be published and looked up through IPosServiceManager;
 * both are fixed at construction.
 */
using System;

namespace Dralavex.Pos.Interfaces.Public
{
	[Serializable()]
	public class PosService
	{
		private string name;
		private object obj;

		public string Name
		{
			get
			{
				return name;
			}
		}

		public object Get()
		{
			return obj;
		}

		public PosService(string name, object obj)
		{
			this.name = name;
			this.obj = obj;
		}
	}
}
