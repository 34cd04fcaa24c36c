/*
 * Description attribute that reads its text from a ResourceManager built over the given resource
 * type. Each read of Description or DetailedDescription looks the key up again for the current UI
 * culture. Keys with no text come back wrapped in double brackets.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace BelneVel.CoreUtil.Attributes
{
	[AttributeUsage(AttributeTargets.All)]
	public class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		private readonly ResourceManager resource;

		private readonly string resourceKey;

		private readonly string resourceKeyLong;

		public LocalizedDescriptionAttribute(string resourceKey, Type resourceType)
		{
			resource = new ResourceManager(resourceType);
			this.resourceKey = resourceKey;
		}

		public LocalizedDescriptionAttribute(string resourceKey, string resourceKeyLong, Type resourceType)
			: this(resourceKey, resourceType)
		{
			this.resourceKeyLong = resourceKeyLong;
		}

		public override string Description
		{
			get
			{
				var desc = resource.GetString(resourceKey);
				if (!String.IsNullOrEmpty(desc))
				{
					return desc;
				}

				// A missing or empty entry yields the bracketed key, e.g. key "Speed" with no text
				// gives "[[Speed]]".
				return "[[" + resourceKey + "]]";
			}
		}

		public string DetailedDescription
		{
			get
			{
				// Tries the long key, or the short key when no long key was given, then falls back
				// to the short key. If both lookups fail, the result is "[[SpeedLong]]" when a
				// long key such as "SpeedLong" is set, otherwise "[[Unknown]]" rather than the
				// bracketed short key that Description shows.
				var detailedKey = resourceKeyLong;
				if (String.IsNullOrEmpty(resourceKeyLong))
				{
					detailedKey = resourceKey;
				}

				var desc = resource.GetString(detailedKey);
				if (String.IsNullOrEmpty(desc))
				{
					desc = resource.GetString(resourceKey);
				}

				if (!String.IsNullOrEmpty(desc))
				{
					return desc;
				}

				if (!String.IsNullOrEmpty(resourceKeyLong))
				{
					return "[[" + resourceKeyLong + "]]";
				}

				return "[[Unknown]]";
			}
		}
	}
}
