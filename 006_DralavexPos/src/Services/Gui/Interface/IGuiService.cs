/*
 * Contract for the bar services that plug-ins can call: a configuration-block flag, a secondary
 * icon list replaced as a whole and addressed by index, and the current skin name.
 */
using System;
using System.Collections.Generic;
using Dralavex.Pos.Interfaces.Public;

namespace Dralavex.Pos.Services.Gui.Interface
{
	/// <summary>
	/// Bar services exposed to plug-ins as "XO_CARE_GUI_SERVICE".
	/// </summary>
	public interface IGuiService
	{
		bool BlockConfiguration { get; set; }

		void SetXoBarSecondaryIconList(List<IDisplayable> list);

		void SelectCellInSecondaryIconList(int index);

		void DeselectCellInSecondaryIconList(int index);

		void ActivateCellInSecondaryIconList(int index);

		void DeactivateCellInSecondaryIconList(int index);

		void ClearSecondaryIconList();

		string GetSkinName();
	}
}
