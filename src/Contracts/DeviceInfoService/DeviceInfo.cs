/*
 * Describes a device by its id, cell, current project and base address. The constructors store a
 * missing cell id or project as an empty string. Clone delegates to the copy constructor, which
 * copies every property.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using BelneVel.CoreUtil.Attributes;

namespace BelneVel.Contracts.DeviceInfoService
{
  [Serializable]
  [DataContract(Namespace = "BelneVel.Contracts")]
  public class DeviceInfo : ICloneable
  {
    /// <summary>
    /// Has no DataMember, so a data contract message leaves it out. After such a round trip it is
    /// null, and ToString shows "?" for it.
    /// </summary>
    public string BaseAddress { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

    [DataMember]
    public string CellId { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

    [DataMember]
    public string CurrentProjectDeviceId { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

    [DataMember]
    public string CurrentProjectId { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

    /// <summary>
    /// Only the copy constructor sets this, so every other constructor leaves it null.
    /// </summary>
    [DataMember]
    public Version CurrentProjectVersion { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

    [DataMember]
    public string Id { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

    public DeviceInfo()
    {
    }

    public DeviceInfo(string id)
      : this(id, string.Empty)
    {
    }

    public DeviceInfo(string id, string cellId)
      : this(id, cellId, Guid.Empty, string.Empty)
    {
    }

    /// <summary>
    /// A null cellId becomes empty, but a null projectDeviceId throws; an empty projectDeviceId is
    /// accepted.
    /// </summary>
    [UseAsMockUp]
    public DeviceInfo(string id, string cellId, Guid projectId, [CanBeEmpty] string projectDeviceId)
    {
      if (id == null)
      {
        throw new ArgumentNullException(nameof(id));
      }

      if (id == string.Empty)
      {
        throw new ArgumentException("id");
      }

      if (projectDeviceId == null)
      {
        throw new ArgumentNullException(nameof(projectDeviceId));
      }

      Id = id;
      CellId = cellId ?? string.Empty;
      // Guid.Empty maps to an empty string. Any other Guid is stored in its default hyphenated
      // form, for example "0f8fad5b-d9cb-469f-a165-70867728950e".
      CurrentProjectId = projectId == Guid.Empty ? string.Empty : projectId.ToString();
      CurrentProjectDeviceId = projectDeviceId;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceInfo" /> class.
    /// Copy constructor
    /// </summary>
    /// <param name="source">The source to copy from.</param>
    public DeviceInfo(DeviceInfo source)
    {
      if (source == null)
      {
        throw new ArgumentNullException(nameof(source));
      }

      // Version instances are immutable, so sharing one reference between the copies lets neither
      // one change the other.
      Id = source.Id;
      CellId = source.CellId;
      CurrentProjectId = source.CurrentProjectId;
      CurrentProjectVersion = source.CurrentProjectVersion;
      CurrentProjectDeviceId = source.CurrentProjectDeviceId;
      BaseAddress = source.BaseAddress;
    }

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>
    /// A new object that is a copy of this instance.
    /// </returns>
    public virtual object Clone()
    {
      // This always builds a base DeviceInfo, so a derived class needs its own override to keep
      // its own type and fields.
      return new DeviceInfo(this);
    }

    /// <inheritdoc/>
    public override string ToString()
    {
      // The invariant culture keeps the text the same whatever the thread culture, for example
      // "DeviceDescription { ID:d1, IP:?, CellId:c1 }".
      return string.Format(CultureInfo.InvariantCulture, "DeviceDescription {{ ID:{0}, IP:{1}, CellId:{2} }}", Id, BaseAddress ?? "?", CellId);
    }
  }
}
