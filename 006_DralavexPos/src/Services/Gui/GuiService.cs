/*
 * Passes secondary-icon-list calls and the BlockConfiguration flag straight through to the IXoBar
 * given to the constructor. That bar must be non-null, since every member except GetSkinName
 * dereferences it. Deriving from MarshalByRefObject lets callers in other application domains use
 * it by reference. GetSkinName reads the skin from the application's configuration singleton
 * instead of the bar.
 */
using System;

using System.Collections.Generic;
using Dralavex.Pos.Services.Gui.Interface;
using Dralavex.Pos.UserInterface.Common;
using Dralavex.Utillities.ApplicationBar;
using Dralavex.Pos.Interfaces.Public;

namespace Dralavex.Pos.Services.Gui
{
	/// <summary>
	/// Provides services for the secondary icon list of the application bar
	/// </summary>
	public class GuiService : MarshalByRefObject, IGuiService
	{
        private IXoBar bar = null;
		
		public bool BlockConfiguration
		{
		    get { return bar.BlockConfiguration; }
		    set { bar.BlockConfiguration = value; }
		}

	
		public GuiService(IXoBar bar)
		{
			this.bar = bar;
		}

		public void SetXoBarSecondaryIconList(List<IDisplayable> list)
		{
			bar.SetSecondaryIconList(list);
		}

		public void SelectCellInSecondaryIconList(int index)
		{
			bar.SelectCellInSecondaryIconList(index);
		}

		public void DeselectCellInSecondaryIconList(int index)
		{
			bar.DeselectCellInSecondaryIconList(index);
		}

		public void ActivateCellInSecondaryIconList(int index)
		{
			bar.ActivateCellInSecondaryIconList(index);
		}

		public void DeactivateCellInSecondaryIconList(int index)
		{
			bar.DeactivateCellInSecondaryIconList(index);
		}

		public void ClearSecondaryIconList()
		{
			bar.ClearSecondaryIconList();
		}

		public override object InitializeLifetimeService() 
		{
			// returning null indicates that objects of this type shall 
			// live forever
			return null;
		}
		
		public string GetSkinName()
		{
			return Dralavex.Pos.Application.Application.Instance.ApplicationConfiguration.Skin.ToString();
		}
	}
}
