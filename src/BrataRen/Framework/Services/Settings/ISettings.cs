/*
 * Settings contract keyed by a generic settings type and depending on a data store; values are set
 * as object, read back as enum, int or bool, and watched through per-key listeners.
 */
using BrataRen.Framework.Services.Database;

using System;

namespace BrataRen.Framework.Services.Settings
{
	public interface ISettings<TSettingsType> : IProvider, IHasOPDependency<IDataStore>
	{
		void AddSettingsListener( TSettingsType type, Action listener);

		void RemoveSettingsListener( TSettingsType type, Action listener);

		void SetSetting( TSettingsType type, object value);

		T GetSettingEnum<T>( TSettingsType type);

		int GetSettingInt( TSettingsType type);

		bool GetSettingBool( TSettingsType type);
	}
}
