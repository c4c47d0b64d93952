/*
 * Pairs a local stub, whose handlers receive name, description and image changes, with a remote
 * side that is given that stub to notify.
 */
using System;

namespace Dralavex.Pos.Interfaces.Public
{
    public interface IDisplayableLocal
    {
        void HandleNameChanged(object sender, EventArgs e);
        void HandleDescriptionChanged(object sender, EventArgs e);
        void HandleImageStreamChanged(object sender, EventArgs e);
    }

    public interface IDisplayableRemote
    {
        void RegisterStubClass(IDisplayableLocal stub);
    }
}
