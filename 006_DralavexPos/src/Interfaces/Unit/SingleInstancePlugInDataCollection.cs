using System;
using System.Collections.Generic;

namespace Dralavex.Pos.Interfaces.Unit
{
    /// <summary>
    /// The single-instance plug-in data of one user, in the order it was added.
    /// </summary>
    [Serializable]
    public class SingleInstancePlugInDataCollection : List<SingleInstancePlugInData>
    {
    }
}
