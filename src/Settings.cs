using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

namespace MiscLib
{
	/// <summary>
	/// Класс хранения настроек.
	/// </summary>
	public class Settings
	{
		/// <summary>
		/// Sections are keyed by name. Only GetSection with createNew set adds entries here, and
		/// ParseXmlDocument fills it through the Set methods.
		/// </summary>
		protected Dictionary<string, Section> sections = new Dictionary<string, Section>();

		/// <summary>
		/// This is a lookup only: a missing section yields null and is not created, unlike with the
		/// Set methods.
		/// </summary>
		public Section this[string name] { get { return GetSection(name, false); } }

		public Settings() { }

		#region Common methods (implement in derived classes)

		public void Clear()
		{
			sections.Clear();
		}

		public virtual bool SectionExists(string sectionName)
		{
			return sections.ContainsKey(sectionName);
		}

		public virtual bool ParameterExists(string sectionName, string parameterName)
		{
			Section section;
			// Returns false when the section is absent or null, or when the section's indexer
			// returns null for the parameter.
			return sections.TryGetValue(sectionName, out section) ? section != null && section[parameterName] != null : false;
		}

		public virtual void EraseSection(string sectionName)
		{
			sections.Remove(sectionName);
		}

		public virtual bool EraseParameter(string sectionName, string parameterName)
		{
			Section section = this[sectionName];
			// Returns false for an unknown section; otherwise the section decides the result.
			return section == null ? false : section.EraseParameter(parameterName);
		}

		public virtual string[] ReadSections()
		{
			string[] names = new string[sections.Keys.Count];
			sections.Keys.CopyTo(names, 0);
			return names;
		}

		#endregion

		#region Get methods

		public int GetInteger(string sectionName, string paramName)
		{
			return GetInteger(sectionName, paramName, 0);
		}
		
		public int GetInteger(string sectionName, string paramName, int defaultValue)
		{
			// Integers are stored as long and narrowed to int by a cast here, so the integer and
			// long accessors share one stored parameter.
			return (int)GetLong(sectionName, paramName, defaultValue);
		}

		public void SetInteger(string sectionName, string paramName, int value)
		{
			// Routed through the virtual SetLong, so a derived class that overrides it also sees
			// integer and bool writes.
			SetLong(sectionName, paramName, value);
		}

		public long GetLong(string sectionName, string paramName)
		{
			return GetLong(sectionName, paramName, 0);
		}

		public long GetLong(string sectionName, string paramName, long defaultValue)
		{
			// Getters pass createNew as false, so reading never adds a section or parameter, and a
			// missing section or parameter returns defaultValue.
			Parameter param = GetParameter(sectionName, paramName, false);
			return param == null ? defaultValue : param.LongValue;
		}

		public virtual void SetLong(string sectionName, string paramName, long value)
		{
			// With createNew set to true, GetParameter adds the section, and asks the section for
			// the parameter in create mode, before the value is assigned.
			Parameter param = GetParameter(sectionName, paramName, true);
			param.LongValue = value;
		}

		public bool GetBool(string sectionName, string paramName)
		{
			return GetBool(sectionName, paramName, false);
		}

		public bool GetBool(string sectionName, string paramName, bool defaultValue)
		{
			// Bools are stored as 1 or 0. Any value above zero reads as true, so 0 and negative
			// values read as false, and the default goes through the same test.
			return GetLong(sectionName, paramName, Convert.ToInt64(defaultValue)) > 0;
		}

		public void SetBool(string sectionName, string paramName, bool value)
		{
			SetLong(sectionName, paramName, Convert.ToInt64(value));
		}
		
		public float GetFloat(string sectionName, string paramName)
		{
			return GetFloat(sectionName, paramName, 0);
		}

		public float GetFloat(string sectionName, string paramName, float defaultValue)
		{
			// Floats share storage with doubles and lose precision only on the narrowing cast
			// here.
			return (float)GetDouble(sectionName, paramName, defaultValue);
		}

		public void SetFloat(string sectionName, string paramName, float value)
		{
			SetDouble(sectionName, paramName, value);
		}

		public double GetDouble(string sectionName, string paramName)
		{
			return GetDouble(sectionName, paramName, 0);
		}

		public double GetDouble(string sectionName, string paramName, double defaultValue)
		{
			Parameter param = GetParameter(sectionName, paramName, false);
			return param == null ? defaultValue : param.DoubleValue;
		}

		public virtual void SetDouble(string sectionName, string paramName, double value)
		{
			Parameter param = GetParameter(sectionName, paramName, true);
			param.DoubleValue = value;
		}

		public string GetString(string sectionName, string paramName)
		{
			return GetString(sectionName, paramName, string.Empty);
		}

		public string GetString(string sectionName, string paramName, string defaultValue)
		{
			Parameter param = GetParameter(sectionName, paramName, false);
			return param == null ? defaultValue : param.Value;
		}

		public virtual void SetString(string sectionName, string paramName, string value)
		{
			Parameter param = GetParameter(sectionName, paramName, true);
			param.Value = value;
		}

		public Guid GetGuid(string sectionName, string paramName, Guid defaultValue)
		{
			Parameter param = GetParameter(sectionName, paramName, false);
			if (param != null)
				try {
					// If the Guid constructor cannot parse the stored string, or anything else
					// throws here, the method falls back to defaultValue.
					return new Guid(param.Value);
				} catch {
					return defaultValue;
				}
			else
				return defaultValue;
		}

		public virtual void SetGuid(string sectionName, string paramName, Guid value)
		{
			Parameter param = GetParameter(sectionName, paramName, true);
			// Stored as the Guid's default text form, which the Guid constructor in GetGuid parses
			// back.
			param.Value = value.ToString();
		}

		public byte[] GetData(string sectionName, string paramName)
		{
			return GetData(sectionName, paramName, null);
		}

		public byte[] GetData(string sectionName, string paramName, byte[] defaultValue)
		{
			Parameter param = GetParameter(sectionName, paramName, false);
			return param == null ? defaultValue : param.Data;
		}

		public virtual void SetData(string sectionName, string paramName, byte[] value)
		{
			Parameter param = GetParameter(sectionName, paramName, true);
			param.Data = value;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Returns the existing section, or creates and registers one when createNew is set, or
		/// otherwise returns null.
		/// </summary>
		private Section GetSection(string sectionName, bool createNew)
		{
			Section section;
			if (sections.TryGetValue(sectionName, out section))
				return section;
			else if (createNew) {
				section = new Section(sectionName);
				sections.Add(sectionName, section);
				return section;
			} else
				return null;
		}

		private Parameter GetParameter(string sectionName, string paramName, bool createNew)
		{
			Section section = GetSection(sectionName, createNew);
			return section == null ? null : section.GetParameter(paramName, createNew);
		}

		#endregion

		#region Serialize & desirialize methods

		/// <summary>
		/// Builds a settings root with one section element per section, each holding one param
		/// element per parameter, with a name attribute and the value as text. The XML declaration
		/// is added only when createXmlDecl is set, which SaveAs does and SaveAsString does not.
		/// </summary>
		protected XmlDocument CreateXmlDocument(bool createXmlDecl)
		{
			XmlDocument document = new XmlDocument();
			if (createXmlDecl)
				document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", string.Empty));

			XmlNode settingsNode = document.CreateElement("settings");
			document.AppendChild(settingsNode);

			string[] sectionNames = ReadSections();
			foreach (string sectionName in sectionNames) { //scan through sections
				Section section = this[sectionName];
				if (section == null)
					continue; //скорее всего опечатка в имени секции

				XmlNode sectionNode = document.CreateElement("section");
				XmlAttribute attribute = document.CreateAttribute("name");
				attribute.Value = section.Name;
				sectionNode.Attributes.Append(attribute);
				
				string[] paramNames = section.ReadParameters();
				foreach (string paramName in paramNames) {
					Parameter param = section[paramName];
					if (param == null)
						continue; //скорее всего опечатка в имени параметра

					XmlNode paramNode = document.CreateElement("param");
					XmlText paramValue = document.CreateTextNode(string.Empty);

					attribute = document.CreateAttribute("name");
					attribute.Value = param.Name;
					paramNode.Attributes.Append(attribute);

					// Binary parameters are written as Base64 with type "binary", so
					// ParseXmlDocument restores them with SetData; every other parameter is
					// written as its string Value.
					if (param.Data != null) {
						attribute = document.CreateAttribute("type");
						attribute.Value = "binary";
						paramNode.Attributes.Append(attribute);

						paramValue.Value = Convert.ToBase64String(param.Data);
					} else
						paramValue.Value = param.Value;

					paramNode.AppendChild(paramValue);
					sectionNode.AppendChild(paramNode);
				}
					
				settingsNode.AppendChild(sectionNode);
			}

			return document;
		}

		///<summary>Сохраняет настройки в файл</summary>
		public void SaveAs(string filename)
		{
			XmlDocument document = CreateXmlDocument(true);
			document.Save(filename);
		}

		///<summary>Сохраняет настройки в строку</summary>
		public string SaveAsString()
		{
			XmlDocument document = CreateXmlDocument(false);
			StringWriter writer = new StringWriter();
			document.Save(writer);
			return writer.ToString();
		}

		protected void ParseXmlDocument(XmlDocument document)
		{
			// Clearing first makes a load replace the current settings rather than merge with
			// them. Each loader calls this only after its document has loaded.
			Clear();
			// Only a root element named settings is read; without it the settings stay empty.
			XmlNode settingsNode = document["settings"];
			// Element names are not checked: any child element with a name attribute counts as a
			// section, and any grandchild element with one counts as a parameter.
			for (XmlNode sectionNode = settingsNode == null ? null : settingsNode.FirstChild; sectionNode != null; sectionNode = sectionNode.NextSibling) { //discovering sections
				if (sectionNode.NodeType != XmlNodeType.Element) //пропускаем XmlDeclaration и комментарии
					continue;
                XmlAttribute attribute = sectionNode.Attributes["name"];
				if (attribute == null) //пропускаем секции без имён
					continue;
					
				string sectionName = attribute.Value;
				for (XmlNode paramNode = sectionNode.FirstChild; paramNode != null; paramNode = paramNode.NextSibling) { //discovering parameters
					if (paramNode.NodeType != XmlNodeType.Element) //пропускаем XmlDeclaration и комментарии
						continue;
					attribute = paramNode.Attributes["name"];
					if (attribute == null) //пропускаем параметры без имён
						continue;

					string paramName = attribute.Value;
					string paramValue = paramNode.InnerText;
						
					attribute = paramNode.Attributes["type"];
					// Values go through the virtual SetData and SetString, so overrides also run
					// during loading, and a repeated section name adds to the same section. Text
					// that is not valid Base64 makes Convert.FromBase64String throw after Clear
					// has already run.
					if (attribute != null && attribute.Value == "binary")
						SetData(sectionName, paramName, Convert.FromBase64String(paramValue));
					else
						SetString(sectionName, paramName, paramValue);
				}
			}
		}

		public void LoadFrom(string filename)
		{
			XmlDocument document = new XmlDocument();
			try {
				// Only IOException, such as a missing file, is caught; in that case the method
				// returns and leaves the current settings unchanged, while malformed XML still
				// throws.
				document.Load(filename);
			} catch (IOException) {
				return;
			}
			ParseXmlDocument(document);
		}

		public void LoadFrom(byte[] data)
		{
			MemoryStream stream = new MemoryStream(data);
			XmlDocument document = new XmlDocument();
			try {
				// Any load failure returns silently and leaves the settings unchanged. The finally
				// block closes the stream on both paths and ignores errors from closing.
				document.Load(stream);
			} catch {
				return;
			} finally {
                try {
                    stream.Close();
                } catch {
                }
            }
			ParseXmlDocument(document);
		}

		public void LoadFromString(string xmldata)
		{
			// Drops any text before the first '<'. When there is no '<' (i is -1) or it sits at
			// index 0, the string is used as is.
			int i = xmldata.IndexOf('<'); //trim leading junk (probably an invalid XML delcaration)
			if (i > 0)
				xmldata = xmldata.Substring(i);
			XmlDocument document = new XmlDocument();
			try {
				// Malformed XML is caught and the method returns, keeping the current settings.
				document.LoadXml(xmldata);
			} catch {
				return;
			}
			ParseXmlDocument(document);
		}

		#endregion
	}
}
