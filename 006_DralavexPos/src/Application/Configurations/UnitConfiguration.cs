/*
 * Serializable holder for one settable unit profile string, with a protected constructor and
 * GetObjectData in the standard serialization signatures that do no work.
 */
using System;
using System.Runtime.Serialization;

namespace Dralavex.Pos.Application.Configurations
{
    [Serializable()]
    public class UnitConfiguration
    {
	private string unitProfile;

	public string UnitProfile
	{
	    get
	    {
		return unitProfile;
	    }
	    set
	    {
		unitProfile = value;
	    }
	}


	public UnitConfiguration()
	{
	}

	protected UnitConfiguration(SerializationInfo info, StreamingContext context)
	{
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
	}
    }
}
