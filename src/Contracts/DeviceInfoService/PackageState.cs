using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelneVel.CoreUtil.Attributes;
using BelneVel.CoreUtil.ExceptionHandling;

namespace BelneVel.Contracts.DeviceInfoService
{
    /// <summary>
    /// Offers the user information about the status of the package.
    /// </summary>
    [DataContract(Namespace = "BelneVel.Contracts")]
    public class PackageState
    {
        /// <summary>
        /// This is the default constructor used for serialization.
        /// </summary>
        public PackageState()
        {
            this.Errors = new List<MessageInfo>();
            // None is set directly rather than through SetState, so no activation time is
            // recorded.
            this.State = ProjectState.None;
            this.IsPinned = false;
        }

        /// <summary>
        /// Represenation constructor used for serialization for mock-ups
        /// </summary>
        /// <param name="projectState">The initial project state.</param>
        [UseAsMockUp]
        public PackageState(ProjectState projectState)
        {
            this.Errors = new List<MessageInfo>();
            // Going through SetState stamps LastActivationTime when the initial state is Active.
            this.SetState(projectState);
            this.IsPinned = false;
        }

        /// <summary>
        /// Gets or sets the errors.
        /// </summary>
        [DataMember]
        public IList<MessageInfo> Errors { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets a value indicating whether this instance is pinned.
        /// This happens when the project is not deletable, because an installation/uninstallation
        /// is ongoing or a project being active.
        /// </summary>
        [DataMember]
        public bool IsPinned { get; set; }

        /// <summary>
        /// Gets the last activation time.
        /// This is used to sort the project after activation.
        /// </summary>
        [DataMember]
        public DateTime LastActivationTime { get; set; }

        /// <summary>
        /// Gets the state.
        /// </summary>
        [DataMember]
        public ProjectState State { get; set; }

        /// <summary>
        /// Sets the state.
        /// </summary>
        /// <param name="newState">The new state.</param>
        public void SetState(ProjectState newState)
        {
            // Setting the same state again returns early, so re-marking an active project keeps
            // its original activation time.
            if (this.State == newState)
            {
                return;
            }

            this.State = newState;

            if (this.State == ProjectState.Active)
            {
                // Local time is stored, and this value is used to order projects by activation.
                // Setting State directly bypasses this stamp.
                this.LastActivationTime = DateTime.Now;
            }
        }
    }
}
