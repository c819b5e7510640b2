/*
 * Holds the program's per-user settings in a single synchronized instance, Default, through which
 * reads and writes go. Each property reads and writes the setting of its own name through the base
 * class indexer, and nothing reaches the user's configuration until Save is called on that
 * instance. With no saved value, the strings read as empty and the two flags as false; MRU has no
 * default, so it reads null until it is assigned.
 */
using System.Collections.Specialized;
using System.Configuration;

namespace ZenmeZa.Properties {
  /// <summary>
  /// User settings, kept between runs by Save().
  /// </summary>
  internal sealed class Settings : ApplicationSettingsBase {
    /// <summary>
    /// Synchronized returns a wrapper that locks around each access, so Default can be used from
    /// more than one thread.
    /// </summary>
    private static Settings defaultInstance = (Settings)Synchronized(new Settings());
    public static Settings Default {
      get { return defaultInstance; }
    }
    [UserScopedSetting, DefaultSettingValue("")]
    public string XmlConfig {
      // The indexer key must equal the property name, because the base class registers each
      // setting under its property's name; an unknown key throws
      // SettingsPropertyNotFoundException.
      get { return (string)this["XmlConfig"]; }
      set { this["XmlConfig"] = value; }
    }
    [UserScopedSetting, DefaultSettingValue("")]
    public string LastTeamProject {
      get { return (string)this["LastTeamProject"]; }
      set { this["LastTeamProject"] = value; }
    }
    [UserScopedSetting]
    public StringCollection MRU {
      get { return (StringCollection)this["MRU"]; }
      set { this["MRU"] = value; }
    }
    [UserScopedSetting, DefaultSettingValue("")]
    public string MR_Workspace {
      get { return (string)this["MR_Workspace"]; }
      set { this["MR_Workspace"] = value; }
    }
    [UserScopedSetting, DefaultSettingValue("")]
    public string MR_SrcBranch {
      get { return (string)this["MR_SrcBranch"]; }
      set { this["MR_SrcBranch"] = value; }
    }
    [UserScopedSetting, DefaultSettingValue("")]
    public string MR_DstBranch {
      get { return (string)this["MR_DstBranch"]; }
      set { this["MR_DstBranch"] = value; }
    }
    [UserScopedSetting, DefaultSettingValue("")]
    public string MR_Iteration {
      get { return (string)this["MR_Iteration"]; }
      set { this["MR_Iteration"] = value; }
    }
    [UserScopedSetting, DefaultSettingValue("")]
    public string MR_WIQuery {
      get { return (string)this["MR_WIQuery"]; }
      set { this["MR_WIQuery"] = value; }
    }
    [UserScopedSetting, DefaultSettingValue("False")]
    public bool MR_AutoClose {
      get { return (bool)this["MR_AutoClose"]; }
      set { this["MR_AutoClose"] = value; }
    }
    [UserScopedSetting, DefaultSettingValue("False")]
    public bool MR_ChangeIteration {
      get { return (bool)this["MR_ChangeIteration"]; }
      set { this["MR_ChangeIteration"] = value; }
    }
    [UserScopedSetting, DefaultSettingValue("")]
    public string MR_NewTargetIteration {
      get { return (string)this["MR_NewTargetIteration"]; }
      set { this["MR_NewTargetIteration"] = value; }
    }
  }
}
