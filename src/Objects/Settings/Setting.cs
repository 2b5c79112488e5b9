/*
 * Holds one named configuration value together with its SettingType. The type decides the default
 * value, how the value is rendered as text and, for passwords, whether assignments are encrypted.
 * The first value assigned is kept as InitialValue, which the settings control uses to roll back
 * an integer entry that fails to parse.
 */
using BrireRen.Utilities;

namespace BrireRen.Objects.Settings
{
  public class Setting
  {
    #region Local Variables
    private string key;
    private object value, initialValue;
    private SettingType valueType;
    #endregion

    #region Public Properties
    /// <summary>
    /// The key of the setting.
    /// </summary>
    public string Key
    {
      get
      {
        return key;
      }
      set
      {
        key = value;
      }
    }
    /// <summary>
    /// The value of the setting.
    /// </summary>
    public object Value
    {
      get
      {
        return value;
      }
      set
      {
        // Encryption applies only once a value is already stored, so the value given at
        // construction is kept as given.
        if (ValueType == SettingType.Password && this.value != null)
        {
          value = Cryptography.Encrypt(value.ToString());
        }
        // InitialValue is captured only while nothing is stored, which is during construction;
        // later assignments leave it unchanged.
        if (this.value == null)
        {
          initialValue = value;
        }
        this.value = value;
      }
    }
    /// <summary>
    /// The original value of the setting.
    /// </summary>
    public object InitialValue
    {
      get
      {
        return initialValue;
      }
    }
    public SettingType ValueType
    {
      get
      {
        return valueType;
      }
      set
      {
        valueType = value;
      }
    }
    #endregion

    #region Constructors

    public Setting()
    {
      Initialize("", null, SettingType.String);
    }

    public Setting(string key, SettingType valueType)
    {
      Initialize(key, null, valueType);
    }

    public Setting(string key, string value)
    {
      Initialize(key, value, SettingType.String);
    }

    public Setting(string key, string value, bool password)
    {
      if (password)
      {
        Initialize(key, value, SettingType.Password);
      }
      else
      {
        Initialize(key, value, SettingType.String);
      }
    }

    public Setting(string key, bool value)
    {
      Initialize(key, value, SettingType.Boolean);
    }

    public Setting(string key, int value)
    {
      Initialize(key, value, SettingType.Integer);
    }

    public Setting(string key, SettingList value)
    {
      Initialize(key, value, SettingType.List);
    }

    public Setting(string key, SettingFile value)
    {
      Initialize(key, value, SettingType.File);
    }

    /// <summary>
    /// A null value is replaced by the type's default: false, an empty list or file, 0, or an empty
    /// string. The setter sees no earlier value here, so it stores the value unchanged and records
    /// it as InitialValue.
    /// </summary>
    private void Initialize(string key, object value, SettingType valueType)
    {
      if (value == null)
      {
        switch (valueType)
        {
          case SettingType.Boolean:
            value = false;
            break;
          case SettingType.List:
            value = new SettingList();
            break;
          case SettingType.File:
            value = new SettingFile();
            break;
          case SettingType.Integer:
            value = 0;
            break;
          case SettingType.String:
          default:
            value = "";
            break;
        }
      }
      Key = key;
      Value = value;
      ValueType = valueType;
    }
    #endregion

    #region String Methods
    public override string ToString()
    {
      return KeyString() + " : " + ValueString();
    }

    public string KeyString()
    {
      return Key;
    }

    /// <summary>
    /// Casts the stored object by ValueType, so the object must match that type. A List shows its
    /// selected item, a File its path, and a Password returns the stored string as is.
    /// </summary>
    public string ValueString()
    {
      string returnValue = "";
      switch (ValueType)
      {
        case SettingType.Boolean:
          if ((bool)value)
          {
            returnValue = "True";
          }
          else
          {
            returnValue = "False";
          }
          break;
        case SettingType.List:
          returnValue = ((SettingList)value).SelectedItem;
          break;
        case SettingType.File:
          returnValue = ((SettingFile)value).Path;
          break;
        case SettingType.Integer:
          returnValue = value.ToString();
          break;
        case SettingType.Password:
        case SettingType.String:
        default:
          returnValue = (string)value;
          break;
      }
      return returnValue;
    }
    #endregion
  }
}
