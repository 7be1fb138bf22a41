using BrariRel.Model;
using System;
using System.Collections.Generic;
using BrariRel.Utility.EventArguments;
using IxdaVik.BaseClasses;

namespace BrariRel.ViewModel.Channels
{
    /// <summary>
    /// Represents a source of data for a calibration.
    /// </summary>
    internal interface IChannelViewModel : IValidateUserInput
    {
        /// <summary>
        /// For requesting other viewmodels to shift focus to this channel viewmodel.
        /// </summary>
        event EventHandler RequestFocus;

        /// <summary>
        /// CalibrationViewModel's request to change the content in the calibration module. New content should be handled
        /// in event subscriber, view model will be passed in event args.
        /// </summary>
        event EventHandler<ContentChangeRequestedEventArgs> ContentChangeRequested;

        /// <summary>
        /// <para>
        /// The channel model representing the database model.
        /// </para>
        /// <para>
        /// Can be used to obtain the database model;
        /// the model that this ViewModel is directly working on.
        /// </para>
        /// </summary>
        ChannelModel Model { get; }

        /// <summary>
        /// Represents the name or label of the channel
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The incoming Unit (that the sensor will receive data as).
        /// Represented as a string.
        /// </summary>
        string InputUnit { get; }

        /// <summary>
        /// A list of potential available units for output.
        /// </summary>
        List<string> OutputUnits { get; }

        /// <summary>
        /// The output unit selected for the channel.
        /// </summary>
        public string SelectedOutputUnit { get; set; }

        /// <summary>
        /// Saves all data that has been changed.
        /// </summary>
        void SaveChanges();

        /// <summary>
        /// Called when this channel gains focus, for example after it raises RequestFocus.
        /// </summary>
        public void OnReceiveFocus();

        /// <summary>
        /// Undoes OnReceiveFocus when another channel takes focus.
        /// </summary>
        public void RemoveFocus();
    }
}
