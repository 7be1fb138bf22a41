using System;
using System.Collections.Generic;
using System.Linq;
using TrignoControlUtility_API.ViewModel.TrignoRf.Configuration;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;

namespace TrignoControlUtility_API.Utility.TrignoRf
{
    internal class ConfigurationOptionDisplayOrganizer
    {
        #region Public API

        /// <summary>
        /// Splits the options into a top row and a bottom row. Clearable options, and options
        /// forced to the top, go to the top row. Null entries are padding that keeps matching
        /// options in the same column.
        /// </summary>
        public List<ConfigurationOptionRowViewModel> GetDisplay(ICollection<ConfigurationOptionViewModel> options, TrignoSensorType sensorType)
        {
            var clearable = new List<ConfigurationOptionViewModel>();
            var notClearable = new List<ConfigurationOptionViewModel>();

            foreach (var option in options)
            {
                if (option.CanClear || option.ForcedTopRowOption)
                {
                    clearable.Add(option);
                }
                else
                {
                    notClearable.Add(option);
                }
            }

            // hack, all "Range" options have no string values, and are setup as either clearable or not clearable.
            // this hack is ok for maize sensors, which only have one value per option, but this would cause other sensor configurations to break.
            // Previously this "hack" was not here an maize sensors did not show any configuration.

            // this hack is needed to display maize sensors with their setting.
            if(sensorType == TrignoSensorType.Maize)
            {
                // The single-row layout is used only when every top-row option has exactly one
                // value; otherwise Maize falls back to the two-row layout.
                if (clearable.All(option => option.Values.Count == 1))
                {
                    // all other maize options
                    clearable.AddRange(notClearable);
                    return new List<ConfigurationOptionRowViewModel>()
                    {
                        new ConfigurationOptionRowViewModel(clearable, false)
                    };
                }
            }

            // Single values must always be displayed on the bottom row, so if a one exists it is moved to the end of clearable
            SingleValuesToEnd(clearable);

            // The order of these steps matters. Alignment inserts leading nulls, FillLeadingSpace
            // replaces one of those with a trailing Bandwidth option, and only then are the rows
            // padded to equal length.
            AlignOptions(clearable, notClearable);
            FillLeadingSpace(notClearable);

            EqualizeLength(clearable, notClearable);

            // move bandwidth to second row when it is the only clearable option
            if (clearable.Count == 0 && notClearable.Count > 0)
            {
                // If the top row is empty, the rows are swapped so the remaining options appear on
                // the top row, with CanClear false.
                var tmp = clearable;
                clearable = notClearable;
                notClearable = tmp;
            }

            return new List<ConfigurationOptionRowViewModel>()
            {
                new ConfigurationOptionRowViewModel(clearable, false),
                new ConfigurationOptionRowViewModel(notClearable, true)
            };

        }

        #endregion


        #region Helpers

        /// <summary>
        /// Lines up the first top-row option that has a match in the bottom row with that match, by
        /// prefixing the shorter side with nulls. The match compares the first two characters of
        /// Option, and only the first pair found is aligned. For example, a top match at index 0
        /// and a bottom match at index 2 insert two nulls at the front of the top row.
        /// </summary>
        private void AlignOptions(List<ConfigurationOptionViewModel> topRow, List<ConfigurationOptionViewModel> bottomRow)
        {
            int numTopRowConfigs = topRow.Count;
            int numBottomRowConfigs = bottomRow.Count;

            // nothing to do here.
            if (numTopRowConfigs == 0 || numBottomRowConfigs == 0) return;

            for (int i = 0; i < numTopRowConfigs; i++)
            {
                if (topRow[i] == null) continue;

                // Option must have at least 2 characters, or Substring throws.
                var similarOptionIndex = FindOption(bottomRow, topRow[i].Option.Substring(0, 2));
                if (similarOptionIndex == -1) continue; // not found

                while (similarOptionIndex < i)
                {
                    bottomRow.Insert(0, null);
                    similarOptionIndex++;
                }

                while (i < similarOptionIndex)
                {
                    topRow.Insert(0, null);
                    i++;
                }
                break;
            }
        }

        /// <summary>
        /// Pads the shorter list with trailing nulls. For example, lengths 3 and 5 become 5 and 5.
        /// Nothing is done if either list is empty.
        /// </summary>
        private void EqualizeLength(IList<ConfigurationOptionViewModel> list1, IList<ConfigurationOptionViewModel> list2)
        {
            int length1 = list1.Count;
            int length2 = list2.Count;

            if (length1 == 0 || length2 == 0) return;

            for(; length2 > length1; length1++)
                list1.Add(null);
            
            for (; length1 > length2; length2++)
                list2.Add(null);
        }

        private void FillLeadingSpace(IList<ConfigurationOptionViewModel> list)
        {
            var length = list.Count();
            if (length <= 0) return;

            var last = list.Last();
            // A Bandwidth option at the end is moved into a leading null slot, so it takes the
            // place of the padding instead of adding to the row's width.
            if (list.First() == null && last.Option == "Bandwidth (Hz)")
            {
                list.RemoveAt(length - 1);
                list.RemoveAt(0);
                list.Insert(0, last);
            }
        }

        private int FindOption(IList<ConfigurationOptionViewModel> list, string similarOptionIdentifier)
        {
            int length = list.Count;
            for (int i = 0; i < length; i++)
            {
                if (list[i].Option.Substring(0, 2) == similarOptionIdentifier.Substring(0, 2))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Moves options with no values to the end while keeping the relative order of the others.
        /// i is stepped back so the item that moved into slot i is checked, and lastInd shrinks so
        /// moved items are not checked again.
        /// </summary>
        private void SingleValuesToEnd(IList<ConfigurationOptionViewModel> list)
        {
            var lastInd = list.Count()-1;
            for (int i = 0; i <= lastInd; i++)
            {
                var option = list[i];
                if (option.Values.Count() == 0)
                {
                    list.RemoveAt(i);
                    list.Add(option);
                    lastInd--;
                    i--;
                }
            }
        }
        #endregion
    }
}
