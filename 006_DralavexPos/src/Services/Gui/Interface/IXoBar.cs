using System;
using System.Collections.Generic;
using Dralavex.Pos.Interfaces.Public;

namespace Dralavex.Pos.Services.Gui.Interface
{
	/// <summary>
	/// The part of the bar that the GUI service forwards to.
	/// </summary>
	public interface IXoBar
	{
		bool BlockConfiguration { get; set; }

		void SetSecondaryIconList(List<IDisplayable> list);

		void ClearSecondaryIconList();

		void SelectCellInSecondaryIconList(int index);

		void DeselectCellInSecondaryIconList(int index);

		void ActivateCellInSecondaryIconList(int index);

		void DeactivateCellInSecondaryIconList(int index);
	}
}
