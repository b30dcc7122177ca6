using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

namespace ElveRo.PG5
{
  partial class IniFile
  {
    /// <summary>
    /// Overwrites sPath using Encoding.Default, ignoring CodePage. The file comment is written
    /// first, then each section as "[name]" with its name=value lines and a blank line after it.
    /// Values are written as stored and are not escaped.
    /// </summary>
    public bool Write(String sPath) {
  // store INI information to file sPath, return TRUE for OK

  if (m_listSections == null)   return(false);

  m_sPath = sPath;

  try
      {
      using (StreamWriter sw = new StreamWriter(sPath, false, System.Text.Encoding.Default))
        {
          // write comment first
          if (m_sbFileComment != null && m_sbFileComment.Length>0)
            {
            // The stored comment already ends in '\n', so WriteLine adds a blank line between the
            // comment and the first section.
            sw.Write(m_sbFileComment.ToString());
            sw.WriteLine();
            }

          // write sections
          for (int ixSection=0; ixSection<m_listSections.Count; ixSection++)
            {
            // write section name
            m_sbTemp.Length = 0;
            m_sbTemp.Append('[');
            m_sbTemp.Append(m_listSections[ixSection].sSection);
            m_sbTemp.Append(']');
            sw.WriteLine(m_sbTemp.ToString());

            // write this section entries

            List<ENTRYVALUE> listEntries = m_listSections[ixSection].listEntries;

            for (int ixEntry=0; ixEntry<listEntries.Count; ixEntry++)
              {
              m_sbTemp.Length = 0;
              m_sbTemp.Append(listEntries[ixEntry].sEntry);
              m_sbTemp.Append('=');
              m_sbTemp.Append(listEntries[ixEntry].sValue);

              sw.WriteLine(m_sbTemp.ToString());
              }

            // empty line to end the section
            sw.WriteLine();
            }
          sw.Close();
        }
      }
  catch (Exception)
      {
  return(false);
      }

  return(true);
    }

    /// <summary>
    /// The comment must start with '#' or ';', otherwise it is rejected and the old comment is
    /// still cleared. Null or empty clears it and returns true. Only the first line's marker is
    /// checked, so later lines of a multi-line text are stored unchecked.
    /// </summary>
    public bool SetFileComment(string sFileComment)
    {
  // set file comment, return TRUE for valid comment (# or ;)

  m_sbFileComment.Length = 0;
  if (String.IsNullOrEmpty(sFileComment))  return(true);
  if (sFileComment[0] != '#' && sFileComment[0] != ';')
    {
    return(false);
    }

  m_sbFileComment.Append(sFileComment);
  WelriLia.TrimRight(ref m_sbFileComment);
  m_sbFileComment.Append("\n");

  return(true);
    }

    /// <summary>
    /// Creates the section when it is missing, so this overload never returns -1 for an unknown
    /// section name.
    /// </summary>
    public int SetEntryValue(string sSection, string sEntry, string sValue)
    {
  // set value for section sSection entry sEntry.  Return entry index
  // if OK or -1 for bad section

  int ixSection = GetSectionIndex(sSection);
  if (ixSection < 0)
    {
    ixSection = AddSection(sSection);
    }

  return(SetEntryValue(ixSection, sEntry, sValue));
    }

    /// <summary>
    /// Casting to uint turns a negative index into a large value, so one comparison rejects both
    /// negative and too-large indexes.
    /// </summary>
    public int SetEntryValue(int ixSection, string sEntry, string sValue)
    {
  // set entry value for section ixSection, entry name sEntry
  // to value sValue.  Return entry index or -1 for invalid section

  if ((uint)ixSection >= m_listSections.Count)      return (-1);
  ENTRYVALUE entryvalue = new ENTRYVALUE();
  entryvalue.sValue = sValue;

  int ixEntry = GetEntryIndex(ixSection, sEntry);
  if (ixEntry >= 0)
    {
    entryvalue.sEntry = m_listSections[ixSection].listEntries[ixEntry].sEntry;
    if (sEntry != entryvalue.sEntry)
      {
      // Names match without regard to case, so the stored name takes the spelling passed in, e.g.
      // "Port" replaces "PORT".
      entryvalue.sEntry = sEntry;  // setting value changes case of original sEntry string
      }

          // ENTRYVALUE is a struct, so the list slot has to be assigned a whole new value;
          // changing a copy would have no effect.
          m_listSections[ixSection].listEntries[ixEntry] = entryvalue;
    }
  else
    {
    entryvalue.sEntry = sEntry;  // set the entry name also
    ixEntry = m_listSections[ixSection].listEntries.Count;
    m_listSections[ixSection].listEntries.Add(entryvalue);
    }

  return(ixEntry);
    }

    public bool SetEntryValue(int ixSection, int ixEntry, string sValue)
    {
  // set entry value for section ixSection and entry ixEntry to value sValue.
  // TRUE for success, FALSE for invalid section or entry index

  if ((uint)ixSection >= m_listSections.Count)      return(false);
  ENTRYVALUE entryvalue = new ENTRYVALUE();
  entryvalue.sValue = sValue;


  // Only the upper bound is checked here, so a negative ixEntry reaches the list indexer and
  // throws.
  if (ixEntry >= m_listSections[ixSection].listEntries.Count)   return(false);

  entryvalue.sEntry = m_listSections[ixSection].listEntries[ixEntry].sEntry;


  m_listSections[ixSection].listEntries[ixEntry] = entryvalue;

  return(true);
    }

    /// <summary>
    /// Section names are matched ignoring case, so adding "main" when "Main" exists returns the
    /// existing index and leaves its name as it was.
    /// </summary>
    public int AddSection(string sSection)
    {
  // add section to the end of list
  // return section index (new or existing)

  int ixSection = GetSectionIndex(sSection);
  if (ixSection < 0)
  {
    // add new section

    if (m_listSections == null)
    {
      m_listSections = new List<SECTION>();
    }

    SECTION sectionnew = new SECTION();
    sectionnew.sSection = sSection;
    sectionnew.listEntries = new List<ENTRYVALUE>();
    ixSection = m_listSections.Count;
    m_listSections.Add(sectionnew);
  }

  return(ixSection);
    }

    /// <summary>
    /// The entry list is shared with the new struct rather than copied, so entries stay in place.
    /// Renaming to a name that already exists can leave two sections that match the same lookup.
    /// </summary>
    public bool SetSectionName(int ixSection, string sSection)
    {
  // change a section name
  // return TRUE for OK, FALSE for invalid section

  if (ixSection >= m_listSections.Count)  return(false);

  SECTION oldSection = m_listSections[ixSection];

  SECTION newSection = new SECTION();

  newSection.sSection = sSection;
  newSection.listEntries = oldSection.listEntries;

  
  m_listSections[ixSection] = newSection;

  return(true);
    }

    public bool RemoveSection(String sSection)
    {
  // remove section, no warning if doesn't exist
  // return only if found and removed

  int ix = GetSectionIndex(sSection);
  if (ix >= 0)
    {
    m_listSections.RemoveAt(ix);
    return true;
    }
  return(false);
    }

    public bool RemoveSection(int ixSection)
    {
  // remove section, no warning if doesn't exist
  // return TRUE for valid section index removed
  if ((uint)ixSection < m_listSections.Count)
    {
    m_listSections.RemoveAt(ixSection);
    return(true);
    }
  return(false);
    }

    public bool RemoveEntry(String sSection, String sEntry)
    {
  // remove entry, no warning if doesn't exist
  // return TRUE for OK

  int ix = GetSectionIndex(sSection);
  if (ix >= 0)
    {
    int ixEntry = GetEntryIndex(ix, sEntry);
    if (ixEntry >= 0)
      {

            m_listSections[ix].listEntries.RemoveAt(ixEntry);
      return(true);
      }
    }

  return(false);
    }

    public bool RemoveEntry(int ixSection, String sEntry)
    {
  // remove entry, no warning if doesn't exist
  // return TRUE for OK

  if (ixSection < m_listSections.Count)
    {
    int ixEntry = GetEntryIndex(ixSection, sEntry);
    if (ixEntry >= 0)
      {

      m_listSections[ixSection].listEntries.RemoveAt(ixEntry);
      return(true);
      }
    }

  return(false);
    }

    public bool RemoveEntry(int ixSection, int ixEntry)
    {
  // remove entry, no warning if doesn't exist
  // return TRUE for OK

  if (ixSection < m_listSections.Count && ixEntry < m_listSections[ixSection].listEntries.Count)
    {

    m_listSections[ixSection].listEntries.RemoveAt(ixEntry);
    return(true);
    }

  return(false);
    }

    public string GetPath()
    {
  // return current path loaded

  return(m_sPath);
    }

    public string GetFileComment()
    {
  // return comment at beginning of file or empty string if no comments

  if (m_sbFileComment == null)
    {
    return(String.Empty);
    }

  return(m_sbFileComment.ToString());
    }

    public int GetNumSections()
    {
  // return number of sections, also serves as IniFile validity test,
  // returns -1 if invalid ini file

  if (m_listSections == null)  return(-1);

  return(m_listSections.Count);
    }

    public int GetNumEntries(string sSection)
    {
  // return number of entries in section; call this AFTER READ!

  int ixSection = GetSectionIndex(sSection);
  if (ixSection < 0)  return(-1);

  return(m_listSections[ixSection].listEntries.Count);
    }

    public int GetNumEntries(int ixSection)
    {
  // return number of entries in section; ixSection -1 if invalid section

  if (m_listSections == null || (uint)ixSection >= m_listSections.Count)   return(-1);

  return(m_listSections[ixSection].listEntries.Count);
    }

    /// <summary>
    /// Returns the first match, ignoring case; when names repeat, later sections cannot be reached
    /// by name.
    /// </summary>
    public int GetSectionIndex(string sSection)
    {
  // get index to sSection
  if (m_listSections != null)
    {
    for (int ix = 0; ix < m_listSections.Count; ix++)
      {
      if (String.Compare(sSection, m_listSections[ix].sSection, StringComparison.OrdinalIgnoreCase) == 0)
        {
        return(ix);
        }
      }
    }

  return(-1);		// not found
    }

    public int GetEntryIndex(int ixSection, string sEntry)
    {
  // get entry number, same logic as above, or -1 if invalid entry name

  if (m_listSections != null && (uint)ixSection < m_listSections.Count)
    {
    List<ENTRYVALUE> listEntries = m_listSections[ixSection].listEntries;
    for (int ixEntry = 0; ixEntry < listEntries.Count; ixEntry++)
      {
      if (String.Compare(sEntry, listEntries[ixEntry].sEntry, StringComparison.OrdinalIgnoreCase) == 0)
        {
        return(ixEntry);
        }
      }
    }

  return(-1);
    }

    public int GetEntryIndex(string sSection, string sEntry)
    {
  // get entry number, same logic as above, or -1 if section not found

  return(GetEntryIndex(GetSectionIndex(sSection), sEntry));
    }

    public string GetSectionName(int ixSection)
    {
  // return section name for section number ixSection, or empty string if invalid section

  if (m_listSections != null && (uint)ixSection < m_listSections.Count)
    {
    return(m_listSections[ixSection].sSection);
    }

  return(String.Empty);
    }

    public string GetEntryName(int ixSection, int ixEntry)
    {
  // return entry name

  if (m_listSections != null && (uint)ixSection < m_listSections.Count)
    {
    List<ENTRYVALUE> listEntries = m_listSections[ixSection].listEntries;
    if (ixEntry < listEntries.Count)
      {
      return(listEntries[ixEntry].sEntry);
      }
    }

  return(String.Empty);
    }

    public string GetEntryValue(string sSection, String sEntry)
    {
  // this is common request, Section may be missing, Entry may be missing, but
  // if Section or Entry are missing, then result is empty string ""

  return(GetEntryValue(sSection, sEntry, ""));
    }

    public string GetEntryValue(int ixSection, String sEntry)
    {
  // this is version by section number

  return(GetEntryValue(ixSection, sEntry, ""));
    }

    public string GetEntryValue(string sSection, string sEntry, string sDefault)
    {
  // this is version accepting default value

  int ixSection = GetSectionIndex(sSection);
  if (ixSection >= 0)		// got the section
    {
    int ixEntry = GetEntryIndex(ixSection, sEntry);
    if (ixEntry >= 0)		// and got the entry
      {
      return(GetEntryValue(ixSection, ixEntry));
      }
    }

  return(sDefault);		// return default if anything goes wrong
    }

    public string GetEntryValue(int ixSection, string sEntry, string sDefault)
    {
  // this is version accepting default value and section index

  if (m_listSections != null && (uint)ixSection < m_listSections.Count)
    {
    int ixEntry = GetEntryIndex(ixSection, sEntry);
    if (ixEntry >= 0)		// and got the entry
      {
      return(GetEntryValue(ixSection, ixEntry));
      }
    }

  return(sDefault);		// return default if anything goes wrong
    }

    public string GetEntryValue(int ixSection, int ixEntry)
    {
  // get entry value for section index ixSection and entry index ixEntry
  // returns empty string ("") if no entry

  return(GetEntryValue(ixSection, ixEntry, ""));
    }

    public string GetEntryValue(int ixSection, int ixEntry, string sDefault)
    {
  // version with default value if no valid section or entry

  if (m_listSections != null && (uint)ixSection < m_listSections.Count)
    {
    List<ENTRYVALUE> listEntries = m_listSections[ixSection].listEntries;
    if (ixEntry < listEntries.Count)
      {
      return(listEntries[ixEntry].sValue);
      }
    }
  return(sDefault);
    }

    /// <summary>
    /// Returns the indexes of every entry in the section whose value equals Value. The list is
    /// empty for an invalid section or when nothing matches.
    /// </summary>
    public List<int> GetEntriesFromValue(int ixSection, string Value, bool ignoreCase)
    {
  // return a list of entries that match a value

  List<int> results = new List<int>();

  StringComparison sc = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

  if (m_listSections != null && (uint)ixSection < m_listSections.Count)
  {
          List<ENTRYVALUE> listEntries = m_listSections[ixSection].listEntries;
    for (int ixEntry = 0; ixEntry < listEntries.Count; ixEntry++)
    {
      if (String.Compare(Value, listEntries[ixEntry].sValue, sc) == 0)
      {
        results.Add(ixEntry);
      }
    }
  }

  return results;
    } // GetEntriesFromValue

    // debug helpers
    //

    public XmlDocument IniFile2XML()
    {
  // dump INI

  XmlDocument doc = new XmlDocument();
    XmlElement root = doc.CreateElement("ini");
    doc.AppendChild(root);

    int nSections = GetNumSections();
    for (int ixSection = 0; ixSection < nSections; ixSection++)
    {
      XmlElement eltSection = doc.CreateElement("section");
      XmlElement eltName = doc.CreateElement("name");

      XmlCDataSection XmlName = doc.CreateCDataSection(GetSectionName(ixSection));
      eltName.AppendChild(XmlName);
      eltSection.AppendChild(eltName);
      root.AppendChild(eltSection);

      int nEntries = GetNumEntries(ixSection);
      for (int ixEntry = 0; ixEntry < nEntries; ixEntry++)
      {
        eltName = doc.CreateElement("entry");

        XmlAttribute NameAttr = doc.CreateAttribute("name");
        NameAttr.Value = GetEntryName(ixSection, ixEntry);

        eltName.Attributes.Append(NameAttr);

        XmlName = doc.CreateCDataSection(GetEntryValue(ixSection, ixEntry));
        eltName.AppendChild(XmlName);
        eltSection.AppendChild(eltName);
      }
    }

    return(doc);
    }
  } // class
} // namespace
