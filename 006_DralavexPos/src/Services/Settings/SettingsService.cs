using System;

using Dralavex.Pos.Services.Settings.Interface;

namespace Dralavex.Pos.Services.Settings
{
	/// <summary>
	/// Remoting front for setting lookups; every Get goes straight to the host's delegate.
	/// </summary>
	public class SettingsService : MarshalByRefObject, ISettingsService
	{
        #region Fields (1) 

        private GetSettingDelegate getSetting;
        #endregion Fields 
        #region Constructors

        /// <exception cref="System.NullReferenceException">If the delegate is null, we cannot continue</exception>
		public SettingsService(GetSettingDelegate getSetting)
		{
			// Rejecting null here makes the check in Get unreachable unless the field is changed
			// later.
			if (getSetting == null)
			{
				throw new NullReferenceException("SettingsService: 'GetSetting' must not be null");
			}

			this.getSetting = getSetting;
		}

		#endregion


		#region ISettingsService Members
		/// <summary>
		/// Call the callback that delegates the request for value
		/// </summary>
		/// <param name="name">Name of the setting</param>
		/// <returns>The value of the setting</returns>
        /// <exception cref="System.NullReferenceException">If the delegate is not set</exception>
		public object Get(string name)
		{
			if (getSetting == null)
			{
				throw new NullReferenceException("SettingsService: 'GetSetting' delegate not set");
			}

			// The result is whatever the delegate returns, unconverted, so callers must cast it
			// and handle null for an unknown name.
			return getSetting(name);
		}

		/// <summary>
		/// A null lease keeps the remoted instance alive indefinitely.
		/// </summary>
		public override object InitializeLifetimeService() 
		{
			// returning null indicates that objects of this type shall 
			// live forever
			return null;
		}

		#endregion
	}
}
