using System;
using System.Globalization;
using System.Runtime.Serialization;
using BelneVel.CoreUtil.Attributes;

namespace BelneVel.Contracts.Discovery
{
  using BelneVel.Contracts.DeviceInfoService;

  /// <summary>
  /// Filter object. Allows filtering of a specific <see cref="DeviceInfo"/> service
  /// based on the meta data contained in it.
  /// </summary>
  [DataContract(Namespace = "BelneVel.Contracts")]
  public class DeviceFilter : IEquatable<DeviceFilter>
  {
    /// <summary>
    /// Filter everything.
    /// </summary>
    public static readonly DeviceFilter All = new DeviceFilter();

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceFilter"/> class.
    /// </summary>
    /// <param name="cellId">The id of the cell needed to match the filtered device.</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="cellId" /> is <see langword="null" />.</exception>
    /// <exception cref="System.ArgumentException"><paramref name="cellId" /> is not a valid cell Id.</exception>
    public DeviceFilter(string cellId)
    {
      // Whitespace-only ids are rejected too, but a valid id is stored untrimmed, so Match
      // compares it with any surrounding spaces included.
      if (cellId == null)
      {
        throw new ArgumentNullException("cellId");
      }

      if (cellId.Trim().Length == 0)
      {
        throw new ArgumentException("Not a valid cell id!", "cellId");
      }

      CellId = cellId;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceFilter"/> class.
    /// </summary>
    /// <param name="device">The device to build the filter for.</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="device" /> is <see langword="null" />.</exception>
    public DeviceFilter(DeviceInfo device)
    {
      if (device == null)
      {
        throw new ArgumentNullException("device");
      }

      // Only the device id is copied. The cell and project criteria stay null, so they match any
      // device.
      Id = device.Id;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceFilter"/> class.
    /// </summary>
    /// <param name="project">The project to match the devices for.</param>
    /// <exception cref="ArgumentNullException"><paramref name="project"/> is <see langword="null" />.</exception>
    public DeviceFilter(ProjectInfo project)
    {
      if (project == null)
      {
        throw new ArgumentNullException("project");
      }

      // Stored as a string so Match can compare it with DeviceInfo.CurrentProjectId. If
      // project.Version is null, the version criterion is off.
      CurrentProjectId = project.ProjectId.ToString();
      CurrentProjectVersion = project.Version;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceFilter" /> class.
    /// </summary>
    /// <param name="deviceId">ID of the device.</param>
    /// <param name="cellId">ID of the cell.</param>
    /// <param name="currentProjectId">The current project identifier.</param>
    /// <param name="currentProjectVersion">Version of the current project.</param>
    public DeviceFilter([CanBeNull, CanBeEmpty] string deviceId, [CanBeNull, CanBeEmpty] string cellId,
                        [CanBeNull, CanBeEmpty] string currentProjectId, [CanBeNull] Version currentProjectVersion)
    {
      // No validation here. A null or empty string, or a null version, turns that criterion off in
      // Match.
      Id = deviceId;
      CellId = cellId;
      CurrentProjectId = currentProjectId;
      CurrentProjectVersion = currentProjectVersion;
    }

    /// <summary>
    /// Backs All: empty strings and a null version make Match accept every device.
    /// </summary>
    private DeviceFilter()
    {
      Id = string.Empty;
      CellId = string.Empty;
      CurrentProjectId = string.Empty;
      CurrentProjectVersion = null;
    }

    [DataMember]
    public string CellId { get; set; }

    [DataMember]
    public string CurrentProjectId { get; set; }

    [DataMember]
    public Version CurrentProjectVersion { get; set; }
    [DataMember]
    public string Id { get; set; }

    /// <inheritdoc/>
    public override bool Equals([CanBeNull] object obj)
    {
      if (obj is DeviceFilter df)
      {
        return Equals(df);
      }

      return false;
    }

    /// <inheritdoc/>
    [return: Range(int.MinValue, int.MaxValue)]
    public override int GetHashCode()
    {
      // XOR of the fields that are set; null fields add nothing. Filters that swap the same two
      // strings between fields, e.g. Id "a" and CellId "b" versus Id "b" and CellId "a", get the
      // same hash.
      unchecked
      {
        int result = 0;

        // ReSharper disable UseNullPropagation
        if (Id != null)
        {
          result ^= Id.GetHashCode();
        }

        if (CellId != null)
        {
          result ^= CellId.GetHashCode();
        }

        if (CurrentProjectId != null)
        {
          result ^= CurrentProjectId.GetHashCode();
        }
        // ReSharper restore UseNullPropagation

        if (CurrentProjectVersion != null)
        {
          result ^= CurrentProjectVersion.GetHashCode();
        }

        return result;
      }
    }

    /// <summary>
    /// Checks whether the filter matches the given device description or not.
    /// </summary>
    /// <param name="device">The device description that shall be checked.</param>
    /// <returns><see langword="true" /> if <paramref name="device" /> matches the <see cref="DeviceFilter" />; <see langword="false" /> if not.</returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="device" /> is <see langword="null" />.</exception>
    public bool Match(DeviceInfo device)
    {
      if (device == null)
      {
        throw new ArgumentNullException("device");
      }

      // Each non-empty string criterion must match ordinally, ignoring case. An empty or null
      // criterion accepts any device value, including null.
      if (string.IsNullOrEmpty(CellId) == false
          && string.Compare(CellId, device.CellId, StringComparison.OrdinalIgnoreCase) != 0)
      {
        return false;
      }

      if (string.IsNullOrEmpty(Id) == false
          && string.Compare(Id, device.Id, StringComparison.OrdinalIgnoreCase) != 0)
      {
        return false;
      }

      if (string.IsNullOrEmpty(CurrentProjectId) == false
          && string.Compare(CurrentProjectId, device.CurrentProjectId, StringComparison.OrdinalIgnoreCase) != 0)
      {
        return false;
      }

      // Version is compared by value through the Version operator. A device with a null version
      // fails whenever the filter sets one.
      if (CurrentProjectVersion != null && CurrentProjectVersion != device.CurrentProjectVersion)
      {
        return false;
      }

      return true;
    }

    /// <inheritdoc/>
    public override string ToString()
    {
      // The ALL label depends only on the three string fields.
      if (string.IsNullOrEmpty(Id)
          && string.IsNullOrEmpty(CellId)
          && string.IsNullOrEmpty(CurrentProjectId))
      {
        return "DeviceFilter ALL";
      }

      return string.Format(CultureInfo.InvariantCulture,
                            "DeviceFilter {{ ID:{0}, Cell:{1}, Poj:{2}, Ver:{3} }}",
                            Id, CellId, CurrentProjectId, CurrentProjectVersion);
    }

    /// <inheritdoc />
    public bool Equals([CanBeNull] DeviceFilter other)
    {
      if (other == null)
      {
        return false;
      }

      // ID
      if (Id == null && other.Id != null)
      {
        return false;
      }

      // Cell ID
      if (CellId == null && other.CellId != null)
      {
        return false;
      }

      // Poj ID
      if (CurrentProjectId == null && other.CurrentProjectId != null)
      {
        return false;
      }

      // Version
      if (CurrentProjectVersion == null && other.CurrentProjectVersion != null) 
      {
        return false;
      }

      // Strings here are compared ordinally and case-sensitively, unlike Match. So two filters
      // that match the same devices can still be unequal.
      if ((Id == null || Id.Equals(other.Id))
          && (CellId == null || CellId.Equals(other.CellId))
          && (CurrentProjectId == null || CurrentProjectId.Equals(other.CurrentProjectId))
          && (CurrentProjectVersion ==  null || CurrentProjectVersion.Equals(other.CurrentProjectVersion)))
      {
        return true;
      }

      return false;

    }
  }
}
