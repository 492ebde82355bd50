namespace DataEngine.SRC.DeviceFactory
{
	[JObjSaver.LSettAttrib("AbacusAppGeneralSettings.json")]
	public class AbacusAppGeneralSettings : JObjSaver.BaseSettings<AbacusAppGeneralSettings>
	{
		/// <summary>
		/// Kept as a plain string. Nothing here checks its format.
		/// </summary>
		public string NetworkMappedDrive;
	}
}
