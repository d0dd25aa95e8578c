/*
 * Static helpers, mostly driven by reflection over public properties, that share no state. One
 * describes a method on the call stack. Some move property values to and from XML text and
 * DataTable rows, and one reduces a DataTable to its distinct value combinations. One recases text
 * to title case with extra rules for name prefixes and address codes. Bad arguments go to
 * ExceptionHelper.Throw, and the return after such a call only runs if that call returns.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Xml;
using ProjectCommon2.Interfaces;
using ProjectCommon2.Helpers;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;


namespace ProjectCommon2
{
    // Sample (from an assembly or class):
    // Utilities.GetMethodInfo(0)
    public static class Utilities
    {
        /// <summary>
        /// Builds "Class.Method(param1, param2)" for the frame stepsBack levels above the caller,
        /// so 0 names the direct caller. For example, a call with 0 from Foo.Bar(int a, string b)
        /// gives "Foo.Bar(a, b)". Each lookup is guarded, so a failure yields an "Unknown" text
        /// instead of an exception.
        /// </summary>
        public static string GetMethodInfo(int stepsBack)
        {
            // Refusing Int32.MaxValue keeps the increment below from overflowing.
            if (stepsBack < 0 || stepsBack >= Int32.MaxValue)
            {
                ArgumentOutOfRangeException e = new ArgumentOutOfRangeException("stepsBack", 
                    "Number of steps cannot be negative or exceed an Int32's capacity");
                
                ExceptionHelper.Throw(e);
            }

            try
            {
                // The extra step skips GetMethodInfo's own frame.
                stepsBack++;
            }
            catch (Exception ex)
            {
                return String.Format("{0}: (failed on stepsBack += 1; stepsBack as {1})", ex.GetType().ToString(), stepsBack.ToString());
            }

            System.Diagnostics.StackFrame sf = null;
            
            try
            {
                // False skips file and line information, which the result does not use.
                sf = new System.Diagnostics.StackFrame(stepsBack, false);
            }
            catch
            {
                return String.Format("Unknown (failed on System.Diagnostics.StackFrame({0}, false))", stepsBack.ToString());

            }
            System.Reflection.MethodBase mb = null;

            try
            {
                mb = sf.GetMethod();
            }
            catch
            {
                return "Unknown (failed on _StackFrame.GetMethod()";
            }

            // If the lookup throws, for example because the method is null, the "Unknown" default
            // stays; the same holds for the name and parameter lookups below.
            string className = "Unknown";
            try
            {
                className = mb.DeclaringType.Name;
            }
            catch { }

            string methodName
                = "Unknown";
            try
            {
                methodName = mb.Name;
            }
            catch { }

            string parameterList
                = String.Empty;
            try
            {
                // Only parameter names are listed, not their types.
                List<string> paramNames = new List<string>();
                foreach (ParameterInfo info in mb.GetParameters())
                {
                    paramNames.Add(info.Name);
                }
                parameterList = String.Join(", ", paramNames.ToArray());
            }
            catch { }

            return String.Format("{0}.{1}({2})", className, methodName, parameterList);
        }

        #region Data

        //This is compare two object array values
        private static bool RowEqual(object[] values, object[] otherValues)
        {
            // A null first array, which is what the first row of DistinctDataTable passes, counts
            // as different. Values are compared pairwise with Equals, and both arrays are expected
            // to have the same length.
            if (values == null)
                return false;
            
            for (int i = 0; i < values.Length; i++)
            {
                if (!values[i].Equals(otherValues[i]))
                    return false;
            }
            return true;
        }

        //This is the distinct method which is useful when dealing with DataTable column distinct.
        public static DataTable DistinctDataTable(DataTable sourceTable, DataColumn[] dataColumns)
        {
            if (sourceTable == null)
            {
                ExceptionHelper.Throw(new ArgumentNullException("sourceTable"));
                return null;
            }

            //Creating some place holder
            DataTable dt = new DataTable("Distinct");
            //set the locale for each 'place-holder' table
            dt.Locale = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.InstalledUICulture.LCID);

            StringBuilder sb = new StringBuilder();

            //creating distinct columns
            for (int i = 0; i < dataColumns.Length; i++)
            {
                dt.Columns.Add(dataColumns[i].ColumnName, dataColumns[i].DataType);
                // Builds a comma-separated sort list of the chosen columns, e.g. "A,B,".
                sb.Append(dataColumns[i].ColumnName + ",");
            }

            //sort it
            string sortString = sb.ToString();
            // Drops the trailing comma ("A,B," becomes "A,B"). Sorting on every chosen column puts
            // equal combinations next to each other. An empty dataColumns array makes the length
            // negative, and Substring throws.
            DataRow[] foundRows = sourceTable.Select(String.Empty, sortString.Substring(0, sortString.Length - 1));

            object[] values = null;
            object[] previousValues = null;
            //Extracting all distinct records
            dt.BeginLoadData();
            foreach (DataRow dataRow in foundRows)
            {
                values = new object[dataColumns.Length];
                for (int i = 0; i < dataColumns.Length; i++)
                {
                    values[i] = dataRow[dataColumns[i].ColumnName];
                }
                // Because rows are sorted, comparing with the previous row keeps only the first of
                // each run: rows (1,x), (1,x), (2,y) load as (1,x), (2,y).
                if (!RowEqual(previousValues, values))
                    dt.LoadDataRow(values, true);

                // Copies the current row's values to compare against the next row.
                previousValues = new object[dataColumns.Length];
                for (int i = 0; i < dataColumns.Length; i++)
                {
                    previousValues[i] = dataRow[dataColumns[i].ColumnName];
                }
            }
            dt.EndLoadData();

            return dt;
        }

        /// <summary>
        /// Writes one root element named by the full type name, with one child per public property
        /// holding its ToString text; a null value becomes empty text.
        /// </summary>
        public static string EntityToXml(object entity)
        {
            if (entity == null)
            {
                ExceptionHelper.Throw(new ArgumentNullException("entity"));
                return null;
            }           
            
            XmlDocument xDoc = new XmlDocument();
            string entityName = entity.GetType().ToString();
            
            //Create the main xml object
            xDoc.AppendChild(xDoc.CreateElement(entityName));

            foreach (PropertyInfo pItem in entity.GetType().GetProperties())
            {
                string itemName = pItem.Name;

                XmlElement xItem = xDoc.CreateElement(itemName);
                object itemValue = pItem.GetValue(entity, null);
                xItem.InnerText = itemValue == null ? String.Empty : itemValue.ToString();
                xDoc.DocumentElement.AppendChild(xItem);
            }

            return xDoc.OuterXml;
        }

        /// <summary>
        /// Takes the element type from the collection type's first generic argument; for
        /// EntityCollection&lt;Customer&gt; the columns come from Customer's public properties.
        /// </summary>
        public static DataTable EntityCollectionToDataTable(object entitiesCollection)
        {
            if (entitiesCollection == null) {
                ExceptionHelper.Throw(new ArgumentNullException("entitiesCollection"));
                return null;
            }

            Type type = entitiesCollection.GetType();
            Type[] entityTypes = type.GetGenericArguments();
            // A non-generic argument has no type arguments, so this index throws.
            Type entityType = entityTypes[0];



            DataTable collectionTable = new DataTable();
            
            foreach (PropertyInfo pItem in entityType.GetProperties()) {
                // A DataColumn takes no Nullable type: a nullable property gets a column of its
                // underlying type, and its null values go in as DBNull.
                collectionTable.Columns.Add(new DataColumn(pItem.Name, Nullable.GetUnderlyingType(pItem.PropertyType) ?? pItem.PropertyType));
            }

            DataRow dr;


            // Each entity becomes one row, with its property values put into the columns of the
            // same name.
            foreach (ICustomEntity row in (entitiesCollection as System.Collections.Generic.IEnumerable<ICustomEntity>)) {
                dr = collectionTable.NewRow();
                foreach (PropertyInfo pItem in entityType.GetProperties()) {
                    dr[pItem.Name] = pItem.GetValue(row, null) ?? DBNull.Value;
                }
                collectionTable.Rows.Add(dr);
            }

            return collectionTable;
        }

        /// <summary>
        /// Reads XML in the shape EntityToXml writes. The root name is ignored, and children are
        /// matched to public properties by local name. Unknown names are skipped, and a value that
        /// fails to convert leaves the property unchanged, because the exception is swallowed.
        /// </summary>
        public static void XmlToEntity(object entity, string xml)
        {
            if (entity == null)
            {
                ExceptionHelper.Throw(new ArgumentNullException("entity"));
                return;
            }

            XmlDocument xDoc = new XmlDocument();
            // No external DTDs or entities are fetched while loading.
            xDoc.XmlResolver = null;
            xDoc.LoadXml(xml);

            foreach (XmlElement xItem in xDoc.DocumentElement.ChildNodes)
            {
                string itemName = xItem.LocalName;
                PropertyInfo pItem = entity.GetType().GetProperty(itemName);

                if (pItem != null)
                {
                    string itemValue = xItem.InnerText;
                    try
                    {
                        // The text is converted back to the property's type, as EntityToXml wrote it.
                        pItem.SetValue(entity, TypeDescriptor.GetConverter(pItem.PropertyType).ConvertFromString(itemValue), null);
                    }
                    catch {}
                }

            }

            return;
        }

        #endregion


        #region Formatting

        /// <summary>
        /// Same as passing false, so words in all capitals are recased too.
        /// </summary>
        public static string ToTitleCase(string textToConvert)
        {
            return ToTitleCase(textToConvert, false);
        }

        /// <param name="textToConvert">Text to convert to title case format.</param>
        /// <param name="ignoreAllUppers">Leave strings that are ALL uppers as-is (E.G ToTitleCase("ASAP") will return "ASAP").</param>
        public static string ToTitleCase(string textToConvert, bool ignoreAllUppers)
        {
            if (String.IsNullOrEmpty(textToConvert))
            {
                Exception ex = new ArgumentException("The string is null or empty", "textToConvert");
                ExceptionHelper.Throw(ex, ExceptionHelper.ThrowAction.Throw);
                return null;
            }

            // With ignoreAllUppers, words that are all upper case keep their case.
            textToConvert = ignoreAllUppers
                ? Regex.Replace(textToConvert, "[a-zA-Z]*[a-z][a-zA-Z]*", word => word.Value.ToLower())
                : textToConvert.ToLower();
            // Every edit below only changes the case of ASCII letters, so the length never changes
            // and match indexes stay valid in the builder.
            StringBuilder convertedString = new StringBuilder(textToConvert);
            Regex reg;
            Match mtch;

            // A word is a run of ASCII letters; this capitalizes the first letter of each
            // lower-case word, so "hello world" becomes "Hello World".
            reg = new Regex(@"(?:^|(?<=[^a-zA-Z]))([a-z])(?:(?<=[a-zA-Z])[a-zA-Z])*(?:(?=[^a-zA-Z])|$)");
            mtch = reg.Match(textToConvert);
            while (mtch.Success)
            {
                String strMatch = mtch.Groups[1].Value;
                convertedString.Replace(strMatch, strMatch.ToUpper(), mtch.Groups[1].Index,
                    mtch.Groups[1].Length);
                mtch = mtch.NextMatch();
            }

            // Matches a word made wholly of capitals; group 1 holds the letters after the first,
            // so lowering it turns "NASA" into "Nasa". It is also reused below to test for
            // all-capital text.
            Regex allUpperReg = new Regex(@"(?:^|(?<=[^a-zA-Z]))[A-Z]((?:(?<=[A-Z])[A-Z])*)(?:(?=[^a-zA-Z])|$)");
            if (!ignoreAllUppers)
            {
                mtch = allUpperReg.Match(convertedString.ToString());
                while (mtch.Success)
                {
                    if (mtch.Groups[1].Length > 0)
                    {
                        convertedString.Replace(mtch.Groups[1].Value, mtch.Groups[1].Value.ToLower(), mtch.Groups[1].Index,
                            mtch.Groups[1].Length);
                    }

                    mtch = mtch.NextMatch();
                }
            }

            // Handles a one-letter-plus-apostrophe or "Mc" prefix. Group 1 is the c of Mc, group 2
            // the letter after the prefix, and group 3 the rest of the word. For example,
            // "Mcdonald" becomes "McDonald".
            reg = new Regex(@"(?:^|[^a-zA-Z])(?:[a-zA-Z]'|[mM]([cC]))([a-zA-Z])([a-zA-Z]*)(?:(?=[\W\s+])|$)");
            mtch = reg.Match(convertedString.ToString());
            while (mtch.Success)
            {
                String strFirstRule = mtch.Groups[2].Value;   
                String strSecondRule = mtch.Groups[3].Value;  

                // Lowers an upper-case C in Mc, unless ignoreAllUppers is set and the whole match
                // is in capitals; so "MCDONALD" stays as it is in that mode.
                if (allUpperReg.IsMatch(mtch.Groups[1].Value))
                {
                    if (!ignoreAllUppers || !allUpperReg.IsMatch(mtch.Value))
                    {
                       convertedString.Replace(mtch.Groups[1].Value,
                          mtch.Groups[1].Value.ToLower(), mtch.Groups[1].Index,
                          mtch.Groups[1].Length);
                    }
                }

                // Capitalizes the letter after the prefix.
                convertedString.Replace(strFirstRule, strFirstRule.ToUpper(), 
                   mtch.Groups[2].Index, mtch.Groups[2].Length);    
            
                if (strSecondRule.Length > 0)
                {
                   // Lowers the rest of the word unless it is kept as all capitals.
                   if (!ignoreAllUppers || !allUpperReg.IsMatch(strSecondRule))
                   {
                      convertedString.Replace(strSecondRule,
                         strSecondRule.ToLower(), mtch.Groups[3].Index,
                         mtch.Groups[3].Length);
                   }
                }

                mtch = mtch.NextMatch();                                
            }

            // The first pass capitalizes a lone "s" after an apostrophe as its own word
            // ("John'S"); this turns it back to "John's".
            reg = new Regex(@"(?<=[a-zA-Z]')S(?:(?=[^a-zA-Z])|$)");
            mtch = reg.Match(convertedString.ToString());
            while (mtch.Success)
            {
                convertedString.Replace(mtch.Value, mtch.Value.ToLower(),
                      mtch.Index, mtch.Length);
                mtch = mtch.NextMatch();
            }

            // A two-letter word after whitespace or a comma and before five digits is upper-cased,
            // so "Austin, Tx 78701" becomes "Austin, TX 78701".
            reg = new Regex(@"(?<=(?:,?\s+|,\s+?))[a-zA-Z]{2}(?=(?:,?\s+|,\s+?)[0-9]{5})");
            mtch = reg.Match(convertedString.ToString());
            while (mtch.Success)
            {
                convertedString.Replace(mtch.Value, mtch.Value.ToUpper(),
                     mtch.Index, mtch.Length);
                mtch = mtch.NextMatch();
            }
            return convertedString.ToString();
        }

        #endregion

        #region Conversions

        /// <summary>
        /// Copies the items in array order; a null array makes the foreach throw.
        /// </summary>
        public static List<TListType> ArrayToList<TListType>(TListType[] arrayToUse) 
        {
            List<TListType> list = new List<TListType>();
            foreach (TListType item in arrayToUse)
            {
                list.Add(item);
            }
            return list;
        }

        #endregion

    }

}
