/*
 * Turns an object's user-data dictionaries, keyed by section name, into display data for a
 * properties panel: filtered section tables, scalar fields such as name, area and cost, and up to
 * three programme bar charts. Every section is optional. Each pair of Visibility properties shows
 * either the table or the message, never both. Charts are built in the constructor from programme
 * strings in the standards section, and a chart whose property stays null is collapsed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using ALRADOR.ViewModels.ViewModels;
using ALRADOR.Models;
using LiveCharts;
using LiveCharts.Wpf;
using ALRADOR.Utils;

namespace ALRADOR.ViewModels.Controls
{
    public class ElementVM
    {
        #region Labels
        public string StandardLabelExpander { get; set; } = "ALRADOR Standard Data";
        public string CustomUserDataLabelExpander { get; set; } = "ALRADOR Custom User Data";
        public string GraphsLabelExpander { get; set; } = "ALRADOR Programme Distribution";
        #endregion

        #region GraphProperties
        public string NotALRADORMessage { get; set; } = "Not a ALRADOR Object";
        /// <summary>
        /// Passed to each BarChartVM as its maximum row height.
        /// </summary>
        public int GraphsHeight { get; set; } = 65;
        #endregion

        #region UI Flow
        public Dictionary<string, object> AlradorMain { get; set; }
        public Dictionary<string, object> AlradorUserData { get; set; }
        public Dictionary<string, object> AlradorStandards { get; set; }

        public Dictionary<string, object> AlradorMainFiltered { get; set; }
        public Dictionary<string, object> AlradorUserDataFiltered { get; set; }
        public Dictionary<string, object> AlradorStandardsFiltered { get; set; }

        public Dictionary<string, double> Programme_GFA { get; set; }
        public Dictionary<string, double> Programme_NFA { get; set; }
        public Dictionary<string, double> Programme_SFA { get; set; }
        public BarChartVM BarChart_GFA { get; set; }
        public BarChartVM BarChart_NFA { get; set; }
        public BarChartVM BarChart_SFA { get; set; }

        /// <summary>
        /// Visible only when the filtered main section exists and has at least one entry.
        /// AlradorMain_Message returns the opposite in each case, so exactly one of the two is
        /// shown; the other section pairs follow the same rule.
        /// </summary>
        public Visibility AlradorMain_IsRenderer
        {
            get
            {
                if (AlradorMainFiltered == null)
                    return Visibility.Collapsed;

                if (AlradorMainFiltered.Count == 0)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }
        public Visibility AlradorUserData_IsRenderer
        {
            get
            {
                if (AlradorUserDataFiltered == null)
                    return Visibility.Collapsed;

                if (AlradorUserDataFiltered.Count == 0)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }
        public Visibility AlradorStandards_IsRenderer
        {
            get
            {
                if (AlradorStandardsFiltered == null)
                    return Visibility.Collapsed;

                if (AlradorStandardsFiltered.Count == 0)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        public Visibility AlradorMain_Message
        {
            get
            {
                if (AlradorMainFiltered == null)
                    return Visibility.Visible;

                if (AlradorMainFiltered.Count == 0)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Visibility AlradorUserData_Message
        {
            get
            {
                if (AlradorUserDataFiltered == null)
                    return Visibility.Visible;

                if (AlradorUserDataFiltered.Count == 0)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Visibility AlradorStandards_Message
        {
            get
            {
                if (AlradorStandardsFiltered == null)
                    return Visibility.Visible;

                if (AlradorStandardsFiltered.Count == 0)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A chart stays null when its programme key was absent or any of its values was zero, and
        /// that collapses it.
        /// </summary>
        public Visibility BarChart_GFA_IsRenderer
        {
            get
            {
                if (BarChart_GFA == null)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        public Visibility BarChart_NFA_IsRenderer
        {
            get
            {
                if (BarChart_NFA == null)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        public Visibility BarChart_SFA_IsRenderer
        {
            get
            {
                if (BarChart_SFA == null)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Objects that are not ALRADOR objects have no name, so their Guid is shown instead.
        /// </summary>
        public string Label
        {
            get
            {
                if (IsALRADORObject == true)
                    return Name;
                else
                    return Id.ToString();
            }
        }

        public bool IsALRADORObject { get; set; }

        public Guid Id { get; set; }

        /// <summary>
        /// Reads throw KeyNotFoundException if alrador_standards exists but lacks the key.
        /// </summary>
        public string Uuid
        {
            get
            {
                if (AlradorStandards != null)
                    return (string)AlradorStandards["uuid"];
                else
                    return NotALRADORMessage;
            }
        }

        /// <summary>
        /// Like Uuid, these reads throw when the standards section lacks the key, and the cast
        /// throws when the stored value is not a string.
        /// </summary>
        public string Name
        {
            get
            {
                if (AlradorStandards != null)
                    return (string)AlradorStandards["name"];
                else
                    return NotALRADORMessage;
            }
        }

        public string ObjectType
        {
            get
            {
                if (AlradorStandards != null)
                    return (string)AlradorStandards["alrador_type"];
                else
                    return NotALRADORMessage;
            }
        }

        /// <summary>
        /// The stored value is a string in invariant format, so "12.3456" parses with a dot on any
        /// locale and rounds to 12.35; a missing section gives 0.0.
        /// </summary>
        public double Area
        {
            get
            {
                if (AlradorStandards != null)
                    return Math.Round(Double.Parse((string)AlradorStandards["area"], CultureInfo.InvariantCulture), 2);
                else
                    return 0.0;
            }
        }

        /// <summary>
        /// Reads the key Cost, with a capital C, from the user-data section, then parses and rounds
        /// it like Area.
        /// </summary>
        public double Cost
        {
            get
            {
                if (AlradorUserData != null)
                    return Math.Round(Double.Parse((string)AlradorUserData["Cost"], CultureInfo.InvariantCulture), 2);
                else
                    return 0.0;
            }
        }


        #endregion


        /// <summary>
        /// userDict maps section names to their key-value tables. Only three section names are read
        /// and any others are ignored; hasData feeds only Label.
        /// </summary>
        public ElementVM(bool hasData, Dictionary<string, Dictionary<string, object>> userDict, Guid id)
        {
            Id = id;
            IsALRADORObject = hasData;

            if (userDict.ContainsKey("ALRADOR-MAIN"))
            {
                AlradorMain = userDict["ALRADOR-MAIN"];
                AlradorMainFiltered = Dictionaries.FilterDictionary(AlradorMain);
            }

            if (userDict.ContainsKey("alrador_user_data"))
            {
                AlradorUserData = userDict["alrador_user_data"];
                // The user-data section is shown as stored, without filtering.
                // AlradorUserDataFiltered is the same dictionary object, so a change to one shows
                // in the other.
                AlradorUserDataFiltered = AlradorUserData;
            }

            if (userDict.ContainsKey("alrador_standards"))
            {
                AlradorStandards = userDict["alrador_standards"];
                AlradorStandardsFiltered = Dictionaries.FilterDictionary(AlradorStandards);

                // On a dictionary, FirstOrDefault yields a default pair with a null Value when the
                // key is missing, so this checks presence and a non-null value in one step. The
                // key is searched in the filtered dictionary, so a key dropped by FilterDictionary
                // yields no chart.
                if (AlradorStandardsFiltered.FirstOrDefault(x => x.Key == "programme_GFA").Value != null)
                {
                    var GFA = AlradorStandardsFiltered.FirstOrDefault(x => x.Key == "programme_GFA").Value.ToString();
                    Programme_GFA = Dictionaries.StringToDoubleDictionary(GFA);

                    //Just making sure that there are no keys with 0 as a value.
                    if (Programme_GFA.ContainsValue(0) == false)
                        BarChart_GFA = new BarChartVM("GFA  ", Programme_GFA, GraphsHeight);

                }

                if (AlradorStandardsFiltered.FirstOrDefault(x => x.Key == "programme_NFA").Value != null)
                {
                    var NFA = AlradorStandardsFiltered.FirstOrDefault(x => x.Key == "programme_NFA").Value.ToString();
                    Programme_NFA = Dictionaries.StringToDoubleDictionary(NFA);
                    // A single zero share, for example values 40 and 0, skips the whole chart and
                    // leaves BarChart_NFA null; ContainsValue compares exactly, so only an exact 0
                    // counts.
                    if (Programme_NFA.ContainsValue(0) == false)
                        BarChart_NFA = new BarChartVM("NFA  ", Programme_NFA, GraphsHeight);
                }

                if (AlradorStandardsFiltered.FirstOrDefault(x => x.Key == "programme_SFA").Value != null)
                {
                    var SFA = AlradorStandardsFiltered.FirstOrDefault(x => x.Key == "programme_SFA").Value.ToString();
                    Programme_SFA = Dictionaries.StringToDoubleDictionary(SFA);
                    if (Programme_SFA.ContainsValue(0) == false)
                        BarChart_SFA = new BarChartVM("SFA  ", Programme_SFA, GraphsHeight);
                }
            }
        }
    }

}
