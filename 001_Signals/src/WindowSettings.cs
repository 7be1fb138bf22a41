using System;
using System.Linq;

namespace Signals
{
    /// <summary>
    /// A class for the settings of a moving window that will take in a signal and measure each window.
    /// </summary>
    public class WindowSettings
    {
        /// <summary>
        /// Public field behind SampleFrequency; the constructors write it directly.
        /// </summary>
        public double sampleFrequency = 0;

        int numberOfSamples;
        /// <summary>
        /// The size of the window
        /// </summary>
        public int NumberOfSamples
        {
            get { return numberOfSamples; }
            private set { numberOfSamples = value; }
        }

        int sampleIncrement;
        /// <summary>
        /// The size increment by which the signal will be seperated into frames
        /// </summary>
        public int SampleIncrement
        {
            get { return sampleIncrement; }
            private set { sampleIncrement = value; }
        }

        double[] weights;
        /// <summary>
        /// The weights of each value in the window
        /// </summary>
        public double[] Weights
        {
            get { return weights; }
            private set { weights = value; }
        }

        bool useWeights;
        /// <summary>
        /// Used to determine if Weights should be used
        /// </summary>
        public bool UseWeights
        {
            get { return useWeights; }
            private set { useWeights = value; }
        }

        /// <summary>
        /// The sample frequency used for recording
        /// </summary>
        public double SampleFrequency
        {
            get { return sampleFrequency; }
            private set
            {
                SampleFrequency = value;
            }
        }

        /// <summary>
        /// Used to determine if windows should be created by the Preprocessor
        /// </summary>
        public bool CreateWindow = true;

        /// <summary>
        /// Create window settings with sample frequency only
        /// </summary>
        internal WindowSettings(double sampleFrequency)
        {
            // Only the frequency is set here. NumberOfSamples and SampleIncrement stay 0 and
            // Weights stays null.
            this.sampleFrequency = sampleFrequency;
        }

        /// <summary>
        /// Create window settings with size and increment in seconds
        /// </summary>
        public WindowSettings(double sizeInTime, double incrementInTime, double sampleFrequency, double[] weights = null)
        {
            this.sampleFrequency = sampleFrequency;
            // Size in seconds times frequency, rounded, so 0.5 s at 250 Hz gives 125 samples.
            // NumberOfSamples must be set before SetSampleIncrement and FillWeights, because both
            // check against it.
            NumberOfSamples = (int)(Math.Round(sizeInTime * sampleFrequency));
            // The increment is rounded the same way and then clamped by SetSampleIncrement.
            SetSampleIncrement((int)Math.Round(incrementInTime * sampleFrequency));
            FillWeights(weights);
        }

        /// <summary>
        /// Create window settings with size in seconds and sample increment in samples
        /// </summary>
        public WindowSettings(double sizeInTime, int sampleIncrement, double sampleFrequency, double[] weights = null)
        {
            this.sampleFrequency = sampleFrequency;
            NumberOfSamples = (int)(Math.Round(sizeInTime * sampleFrequency));

            var increment = sampleIncrement;
            SetSampleIncrement(increment);
            FillWeights(weights);
        }

        /// <summary>
        /// Create window settings with sizes in samples
        /// </summary>
        public WindowSettings(int numberOfSamples, int sampleIncrement, double[] weights = null)
        {
            NumberOfSamples = numberOfSamples;
            SetSampleIncrement(sampleIncrement);
            FillWeights(weights);
        }

        /// <summary>
        /// Create window settings with size in samples and percentage overlap (0.0 - 1.0). For example if you want 50% overlap (half of the size of the window) you would input .5 for pOverlap.
        /// </summary>
        public WindowSettings(int numberOfSamples, float percentageOverlap, double[] weights = null)
        {
            NumberOfSamples = numberOfSamples;
            if (percentageOverlap < 0f || percentageOverlap > 1f)
            {
                throw new ArgumentException("percentage overlap should be within 0 and 1 inclusive", "percentageOverlap");
            }
            // The increment is the part that does not overlap: 100 samples with 0.25 overlap give
            // round(0.75 * 100) = 75. An overlap of 1 gives 0, which is raised to 1.
            int sampleIncrement = (int)Math.Round((1f - percentageOverlap) * numberOfSamples);
            SetSampleIncrement(sampleIncrement);
            FillWeights(weights);
        }

        /// <summary>
        /// Set the sample increment
        /// </summary>
        private void SetSampleIncrement(int sampleIncrement)
        {
            // Clamps the increment to 1..NumberOfSamples. The exceptions are caught right away, so
            // callers only see the clamped value. The upper check runs first, so a 0-sample window
            // with a positive increment ends with increment 0.
            if (sampleIncrement > NumberOfSamples)
            {
                try
                {
                    throw new Signals.IncorrectWindowSettingsException("Incorrect window increment, setting increment to one window");
                }
                catch { }
                this.sampleIncrement = this.NumberOfSamples;
                return;
            }
            if (sampleIncrement < 1)
            {
                try
                {
                    throw new Signals.IncorrectWindowSettingsException("Incorrect window increment, setting increment to 1 sample");
                }
                catch { }
                this.sampleIncrement = 1;
                return;
            }
            this.sampleIncrement = sampleIncrement;
        }

        /// <summary>
        /// Fill weights with data provided and set UseWeights to true, or fill with 1s when null
        /// </summary> 
        public void FillWeights(double[] weights)
        {
            if (weights != null)
            {
                // Unlike the increment checks, this exception reaches the caller.
                if (weights.Length != this.NumberOfSamples)
                {
                    throw new Signals.IncorrectWindowSettingsException("Length of Weights is not equal to the window size");
                }
                this.Weights = weights;
                this.UseWeights = true;
            }
            else
            {
                // Null gives all-ones weights but leaves UseWeights as it was, which is false on a
                // new instance.
                this.weights = System.Linq.Enumerable.ToArray<double>(Enumerable.Repeat(1.0, NumberOfSamples));
            }
        }
    }

    /// <summary>
    /// Exception that indicates the window settings were not correct
    /// </summary>
    public class IncorrectWindowSettingsException : Exception
    {
        public IncorrectWindowSettingsException() { }

        /// <summary>Create Exception</summary>
        public IncorrectWindowSettingsException(string message) : base(message) { }

        /// <summary>Create Exception</summary>
        public IncorrectWindowSettingsException(string message, System.Exception inner) : base(message, inner) { }
    }
}
