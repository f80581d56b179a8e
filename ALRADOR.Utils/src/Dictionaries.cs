/*
 * Turns text in two bracketed formats into dictionaries and cleans dictionaries before further
 * use. StringToDictionary reads parenthesised pairs between square brackets and stores every value
 * as a string. The string overload of StringToDoubleDictionary reads key:value pairs in braces and
 * keeps positive numbers. FilterDictionary drops empty or zero values and turns nested
 * dictionaries and string arrays into JSON text. The methods share no state and each returns a new
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ALRADOR.Utils
{
    public static class Dictionaries
    {
        /// <summary>
        /// This method converts data of a string into a dictionary.
        /// </summary>
        /// <returns>Dictionary<string, object></returns>
        /// <param name="text">The string that will be converted</param>
        public static Dictionary<string, object> StringToDictionary(string text)
        {
            // Pairs sit between the first "[" and the last "]" as "(key, value)" groups joined by
            // "), (", and one single quote is stripped from each end of key and value. For "[('a',
            // 1), ('b', 'x')]" the inner text splits into "('a', 1" and "'b', 'x')", giving a →
            // "1" and b → "x". A repeated key makes Add throw.
            Dictionary<string, object> dict = new Dictionary<string, object>();

            if (text.IndexOf("[") == -1)
                return dict;

            int arrayInitIndex = text.IndexOf("[") + 1;
            int arrayEndIndex = text.LastIndexOf("]");

            string dictSplit = text.Substring(arrayInitIndex, arrayEndIndex - arrayInitIndex);

            string[] keypairs = dictSplit.Split(new string[] { "), (" }, System.StringSplitOptions.None);

            for (int i = 0; i < keypairs.Length; i++)
            {
                if (keypairs[i].StartsWith("("))
                    keypairs[i] = keypairs[i].Substring(1);
                if (keypairs[i].EndsWith(")"))
                    keypairs[i] = keypairs[i].Substring(0, keypairs[i].Length - 1);

                // An empty list or an entry without a comma holds no key and value.
                if (!keypairs[i].Contains(","))
                    continue;

                // Without braces or brackets the entry is split at every comma and only the first
                // two parts are used, so anything after a second comma is dropped.
                if (!keypairs[i].Contains("{") && !keypairs[i].Contains("["))
                {
                    string key = keypairs[i].Split(',')[0].Trim();
                    string value = keypairs[i].Split(',')[1].Trim();

                    if (key.StartsWith("'"))
                        key = key.Substring(1);
                    if (value.StartsWith("'"))
                        value = value.Substring(1);
                    if (key.EndsWith("'"))
                        key = key.Remove(key.Length - 1);
                    if (value.EndsWith("'"))
                        value = value.Remove(value.Length - 1);

                    dict.Add(key, value);
                }
                else
                {

                    // A nested value may hold commas of its own, so only the first comma separates
                    // the key, and everything after it becomes the value, e.g. "'k', {'x': 1, 'y':
                    // 2}".
                    int stopPoint = keypairs[i].IndexOf(",");

                    string key = keypairs[i].Substring(0, stopPoint).Trim();
                    string value = keypairs[i].Substring(stopPoint + 1, keypairs[i].Length - 1 - stopPoint).Trim();


                    if (key.StartsWith("'"))
                        key = key.Substring(1);
                    if (value.StartsWith("'"))
                        value = value.Substring(1);
                    if (key.EndsWith("'"))
                        key = key.Remove(key.Length - 1);
                    if (value.EndsWith("'"))
                        value = value.Remove(value.Length - 1);

                    dict.Add(key, value);
                }
            }
            return dict;
        }

        /// <summary>
        /// Filter a dictionary, that is, it removes items from the dictionary 
        /// that have null values or equal to 0
        /// </summary>
        /// <returns>Dictionary<string, object></returns>
        /// <param name="dict">The dictionary that will be filtered</param>
        public static Dictionary<string, object> FilterDictionary(Dictionary<string, object> dict)
        {
            // A value is dropped when it is null, when its text parses as the integer 0 or as a
            // double equal to 0 (so "0", "-0" and "0.0" all go), or when its text is "NaN". The
            // double check uses the current culture.
            Dictionary<string, object> retDict = new Dictionary<string, object>();

            foreach (var item in dict)
            {
                bool remove = false;
                if (item.Value == null)
                    remove = true;
                else if (int.TryParse(item.Value.ToString(), out int result) && result == 0)
                    remove = true;
                else if (double.TryParse(item.Value.ToString(), out double resultDouble) && resultDouble == 0.0)
                    remove = true;
                else if (item.Value.ToString() == "NaN")
                    remove = true;

                if (!remove)
                {
                    // The type test is exact, so only values that are precisely Dictionary<string,
                    // object> or string[] become JSON strings; other values are added unchanged.
                    if (item.Value.GetType() == typeof(Dictionary<string, object>))
                    {
                        string dictValue = Newtonsoft.Json.JsonConvert.SerializeObject(item.Value);
                        retDict.Add(item.Key, dictValue);
                    }
                    else if (item.Value.GetType() == typeof(string[]))
                    {
                        string arrValue = Newtonsoft.Json.JsonConvert.SerializeObject(item.Value);
                        retDict.Add(item.Key, arrValue);
                    }
                    else
                    {
                        retDict.Add(item.Key, item.Value);
                    }
                }
            }

            return retDict;
        }

        /// <summary>
        /// This method converts data of a string into a Dictionary<string, double>
        /// </summary>
        /// <returns>Dictionary<string, double></returns>
        /// <param name="text">The string that will be converted</param>
        public static Dictionary<string, double> StringToDoubleDictionary(string text)
        {
            // For "{'a': 0.004, 'b': 1.236}" the text is split at every comma, the outer braces
            // are removed, and each part is split at ":". Values are parsed with the invariant
            // culture and rounded to two decimals, so a becomes 0 and is dropped while b is kept
            // as 1.24. A part without ":" makes the [1] index throw.
            Dictionary<string, double> dict = new Dictionary<string, double>();

            if (text == "{}")
                return dict;

            string[] keypairs = text.Split(new string[] { "," }, System.StringSplitOptions.None);

            for (int i = 0; i < keypairs.Length; i++)
            {
                if (keypairs[i].StartsWith("{"))
                    keypairs[i] = keypairs[i].Substring(1);
                if (keypairs[i].EndsWith("}"))
                    keypairs[i] = keypairs[i].Substring(0, keypairs[i].Length - 1);

                string key = keypairs[i].Split(':')[0].Trim();
                if (key.StartsWith("'"))
                    key = key.Substring(1);
                if (key.EndsWith("'"))
                    key = key.Remove(key.Length - 1);

                string value = keypairs[i].Split(':')[1].Trim();
                double val = double.Parse(value, CultureInfo.InvariantCulture);
                val = Math.Round(val, 2);

                if (val > 0.0)
                    dict.Add(key, val);
            }

            return dict;
        }

        /// <summary>
        /// This method converts the values of a dictionary into a Dictionary<string, double>
        /// </summary>
        /// <returns>Dictionary<string, double></returns>
        /// <param name="d">The dictionary that will be converted</param>
        public static Dictionary<string, double> StringToDoubleDictionary(Dictionary<string, object> d)
        {
            // Values are parsed from their ToString text with the invariant culture and, unlike
            // the string overload, are not rounded; only values above zero are kept.
            Dictionary<string, double> dict = new Dictionary<string, double>();

            foreach (KeyValuePair<string, object> kp in d)
            {
                double val = double.Parse(kp.Value.ToString(), CultureInfo.InvariantCulture);

                if (val > 0.0)
                    dict.Add(kp.Key, val);
            }

            return dict;
        }
    }
}
