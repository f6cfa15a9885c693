using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

namespace MiscLib {
	/// <summary>
	/// Represents a section of a configuration file.
	/// </summary>
	public class Section : IEnumerable {
		private string name;
		private Dictionary<string,Parameter> parameters;
		
        /// <summary>
        /// Initializes a new instance of the <see cref="Section"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
		public Section(string name) {
			this.name = name;
			parameters = new Dictionary<string,Parameter>();
		}
		
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
		public string Name {
			get {
				return name;
			}
		}
		
        /// <summary>
        /// Gets the <see cref="MiscLib.Parameter"/> with the specified name.
        /// </summary>
        /// <value>
        /// The <see cref="MiscLib.Parameter"/>.
        /// </value>
		public Parameter this[string name] {
			get {
				return GetParameter(name, false);
			}
		}
		
        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear() {
			parameters.Clear();
		}
		
        /// <summary>
        /// Reads the parameters.
        /// </summary>
        /// <returns></returns>
		public string[] ReadParameters() {
			// The array is a copy, so later changes to the section do not affect it.
			string[] res = new string[parameters.Keys.Count];
			parameters.Keys.CopyTo(res, 0);
			return res;
		}

        /// <summary>
        /// Erases the parameter.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns></returns>
        public bool EraseParameter(string parameterName) {
			// Dictionary.Remove throws on a null key, so a null name is reported as not found
			// instead.
			if(parameterName != null)
				return parameters.Remove(parameterName);
			return false;
		}
		
        /// <summary>
        /// Gets the parameter from the internal store.
        /// </summary>
        /// <param name="paramName">Name of the parameter.</param>
        /// <param name="createNew">if set to <c>true</c> [create new] the requested entry if it doesn't already exist.</param>
        /// <returns></returns>
		internal Parameter GetParameter(string paramName, bool createNew) {
			Parameter param;
			// Names are case-sensitive, and a null name throws ArgumentNullException here.
			if(parameters.TryGetValue(paramName, out param))
				return param;
			// Only this path adds entries. The indexer passes false, so reading a missing name
			// returns null and leaves the section unchanged.
			if(createNew) {
				param = new Parameter(paramName);
				parameters.Add(paramName, param);
				return param;
			}
			return null;
		}
		
		//	IEnumerable implementation
        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
        /// </returns>
		IEnumerator IEnumerable.GetEnumerator() {
			// This walks the live dictionary, so adding or erasing parameters during a foreach
			// throws InvalidOperationException.
			foreach(string paramName in parameters.Keys)
				yield return parameters[paramName];
		}
	}

	//////////////////////////////////////////////////////////////////
	
	/// <summary>
	/// Represents an INI file parameter.
	/// </summary>
	public class Parameter {
		private string name;
		private string value = "";
		private Byte[] data = null;
		
        /// <summary>
        /// Initializes a new instance of the <see cref="Parameter"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
		public Parameter(string name) {
			this.name = name;
		}
		
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
		public string Name {
			get {
				return name;
			}
		}
		
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
		public string Value {
			get {
				return value;
			}
			set {
				this.value = value;
			}
		}
		
        /// <summary>
        /// Gets or sets the long value.
        /// </summary>
        /// <value>
        /// The long value.
        /// </value>
		public long LongValue {
			get {
				// Any parse failure yields 0, including null, empty text, a fraction or a number
				// outside the long range. A stored "0" and a bad value therefore read the same.
				try {
					return long.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch {
					return 0;
				}
			}
			set {
				this.value = value.ToString("G", System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		
        /// <summary>
        /// Gets or sets the double value.
        /// </summary>
        /// <value>
        /// The double value.
        /// </value>
		public double DoubleValue {
			get {
				// Unparsable text reads as 0, as in LongValue. The invariant culture expects a
				// dot, so "1.5" is 1.5 on every machine.
				try {
					return double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch {
					return 0;
				}
			}
			set {
				// Invariant formatting keeps the dot, so 1234.5 is stored as "1234.5" even where
				// the local decimal separator is a comma.
				this.value = value.ToString("G", System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
		public Byte[] Data {
			get {
				return data;
			}
			set {
				// The array is kept by reference and not copied. It is independent of Value.
				data = value;
			}
		}
	}
	
	//////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////
	
	/// <summary>
	/// Represents an Xml Configuration file.
	/// Point it to an Xml file, and you can then load and save its parameters.
	/// </summary>
	public class XmlSettings : Settings {
		private string filename;
		
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlSettings"/> class.
        /// </summary>
		public XmlSettings() : this(string.Empty) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlSettings"/> class.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public XmlSettings(string filename) {
			FileName = filename;
		}

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName {
			get {
				return filename;
			}
			set {
				filename = value;
				// Setting a non-empty name loads the file at once, so the constructor reads it
				// too. The parameterless constructor passes an empty string and loads nothing. The
				// field is assigned first because IsValid reads it.
				if(IsValid)
					Load();
			}
		}

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
		public bool IsValid {
			get {
				// Names made only of whitespace pass this check.
				return FileName != null && FileName != string.Empty;
			}
		}
		
        /// <summary>
        /// Loads this instance.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Invalid filename</exception>
        public void Load() {
			if(!IsValid)
				throw new InvalidOperationException("Invalid filename");
			LoadFrom(FileName);
		}
		
        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Invalid filename</exception>
        public void Save() {
			if(!IsValid)
				throw new InvalidOperationException("Invalid filename");
			SaveAs(FileName);
		}
	}
}
