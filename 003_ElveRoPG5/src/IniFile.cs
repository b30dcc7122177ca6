using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace ElveRo.PG5
{
  public partial class IniFile
  {
    /// <summary>
    /// Sections, entries and the file comment start empty, so Write on a fresh instance outputs
    /// nothing but the file and GetNumSections returns 0.
    /// </summary>
    public IniFile()
    {
    }
    //
    protected StringBuilder m_sbFileComment = new StringBuilder();	// file initial comment
    protected StringBuilder m_sbTemp = new StringBuilder();			// most temp variables
    //
    protected List<SECTION> m_listSections = new List<SECTION>();	// hold all the sections

    protected string m_sPath;			// path of the file read or written
    protected string m_sLine;			// line currently parsed
    protected int m_nLine;				// number of lines read

    public string FileName {
		      get { return m_sPath; }
    }

    public int InvalidLines {
		      get { return m_invalidLines; }
	    }

    public int CodePage {
		      get { return m_codePage; }
          set { m_codePage = value; }
	    }

    // non-public fields
    //
    int m_invalidLines;
    /// <summary>
    /// Zero makes Read use the ANSI page (Windows-1252 where Encoding.Default is UTF-8); any other
    /// value is passed to Encoding.GetEncoding, and an unsupported page falls back to Encoding.Default.
    /// </summary>
    int m_codePage = 0;					// non-zero values indicate our understanding of
                                        // the encoding of strings (0 -> ANSI/UTF8)
    // local functions
    //
    /// <summary>
    /// If present, example FILE line: ENTRY = VALUE
    /// </summary>
    protected struct ENTRYVALUE
    {
      public string sEntry;             // entry name
      public string sValue;             // entry value
    }

    /// <summary>
    /// If present, example FILE section: [SECTION]
    /// </summary>
    protected struct SECTION
    {
      public string sSection;     // section name
      public List<ENTRYVALUE> listEntries;  // array of its entry lines
    }

    /// <summary>
    /// Returns the index of the first non-white character at or after ix in m_sLine, or -1 when
    /// only white space (or nothing) remains; callers treat -1 as an empty line.
    /// </summary>
    protected int skipwhite(int ix)
    {
      // skip white space
      while (true)
      {
        if (ix >= m_sLine.Length)
        {
          return (-1);
        }
        if (!char.IsWhiteSpace(m_sLine[ix]))
        {
          break;
        }
        ix++;
      }
      return (ix);
    }

    /// <summary>
    /// Trims white space at both ends of sb in place; the end is trimmed first so the start scan
    /// never walks into trailing blanks. An all-blank buffer ends up empty.
    /// </summary>
    protected void trimwhite(ref StringBuilder sb)
    {
      int ix = 0;

      ix = sb.Length;
      while (ix > 0)
      {
        if (!char.IsWhiteSpace(sb[ix - 1]))
        {
          break;
        }
        ix--;
      }
      if (ix < sb.Length)
      {
        sb.Remove(ix, sb.Length - ix);
      }

      ix = 0;
      while (ix < sb.Length)
      {
        if (!char.IsWhiteSpace(sb[ix]))
        {
          break;
        }
        ix++;
      }
      if (ix > 0)
      {
        sb.Remove(0, ix);
      }
    }

    /// <summary>
    /// Gathers the free-text lines that follow the license section header of a .lin file into one
    /// "Text" entry, joined with '\n'. It stops at the end of the file, at the first blank line, or
    /// at a line that looks like a header or name=value.
    /// </summary>
    protected void readOldLinFileLicense(StreamReader sr)
    {
      m_sbTemp.Length = 0;

      while (true)
      {
        // The position is taken before ReadLine so a line that belongs to the ini part can be
        // pushed back. StreamReader buffers ahead, so the seek moves the base stream only and the
        // reader's buffer is not cleared.
        long pos = sr.BaseStream.Position;
        m_sLine = sr.ReadLine();
        if (m_sLine == null)
        {
          m_nLine++;
          break;
        }

        int ix = skipwhite(0);
        if (ix < 0)
        {
          m_nLine++;
          break;
        }

        // A line counts as ini content if it has '=' past column 0 or starts with '['. Free text
        // that holds an '=' therefore ends the license block early.
        if ((m_sLine.IndexOf('=', ix) > 0) || (m_sLine[ix] == '['))
        {
          // this is new INI file
          sr.BaseStream.Seek(pos, SeekOrigin.Begin);
          break;
        }

        // concatinate the line into one string
        m_nLine++;
        if (m_sbTemp.Length > 0)
        {
          m_sbTemp.Append('\n');
        }
        m_sbTemp.Append(m_sLine);
        // remove trailing white spaces
        WelriLia.TrimRight(ref m_sbTemp);
      }
      // put the new entry to License section

      if (m_sbTemp.Length > 0)
      {
        ENTRYVALUE eNew = new ENTRYVALUE();

        eNew.sEntry = "Text";       // fix entry name
        eNew.sValue = m_sbTemp.ToString();
        // The caller has just added the license section, so the last section in the list is the
        // one that gets the text.
        m_listSections[m_listSections.Count - 1].listEntries.Add(eNew);
      }
    }

    /// <summary>
    /// Replaces all content with what is parsed from sPath. Returns false for a missing file or any
    /// exception while reading. Invalid lines are counted in InvalidLines and skipped, not treated
    /// as errors.
    /// </summary>
    public bool Read(string sPath)
    {
      m_sPath = sPath;		// remember filename
      m_sbFileComment.Length = 0;
      m_sbTemp.Length = 0;
      m_listSections.Clear();
      int skip = 0;
      m_invalidLines = 0;
      m_nLine = 0;

      if (!File.Exists(sPath))
      {
        return (false);
      }
      bool bIsLinFile = string.Compare(Path.GetExtension(sPath), ".lin", StringComparison.OrdinalIgnoreCase) == 0;


      try
      {
        Encoding enc = Encoding.Default.CodePage == 65001 ? Encoding.GetEncoding(1252) : Encoding.Default;

        if (m_codePage != 0)
        {
          try
          {
            enc = Encoding.GetEncoding(m_codePage);
          }
          catch (Exception)
          {
            enc = Encoding.Default;  // code page is not supported, set to default
          }
        }

        // The final argument lets a byte-order mark override the chosen encoding.
        using (StreamReader sr = new StreamReader(sPath, enc, true))
        {
          // Stays true until the first non-comment line, so only the comments before any content
          // are kept as the file comment. Comments after that point are dropped and are not
          // written back.
          bool bCommentAtTop = true;

          while (true)
          {
            m_sLine = sr.ReadLine();
            if (m_sLine == null)
            {
              break;
            }
            m_nLine++;

            int ix = skipwhite(0);
            if (ix == -1)
            {
              continue;		// empty line
            }
            char ch = m_sLine[ix];

            if ((ch == '#') || (ch == ';'))
            {
              if (ix < m_sLine.Length)
              {
                // A comment reading exactly "#$skip" or ";$skip" (case ignored, nothing after it)
                // nests one level deeper, and "$endskip" closes one level. Content lines inside
                // skip levels are ignored.
                if ((ix + 1 < m_sLine.Length) && (m_sLine[ix + 1] == '$'))
                {
                  //
                  // Are we starting or ending a skip code section?
                  //
                  string k = m_sLine.Substring(ix + 1);
                  if (string.Compare(k, "$skip", StringComparison.OrdinalIgnoreCase) == 0)
                  {
                    skip += 1;
                  }
                  else if ((string.Compare(k, "$endskip", StringComparison.OrdinalIgnoreCase) == 0) && (skip > 0))
                  {
                    skip -= 1;
                  }
                }
                if (skip <= 0)
                {
                  if (bCommentAtTop)
                  {
                    // this is the first time we see comment at the
                    // top of file, so save it as a file comment
                    m_sbFileComment.Append(m_sLine);
                    m_sbFileComment.Append('\n');
                  }
                }
              }
              continue;
            }

            // this line is not a comment from this point down
            bCommentAtTop = false;

            // bCommentAtTop was cleared above on purpose, so a skipped block still ends the top
            // comment.
            if (skip > 0)
            {
              continue;
            }

            if (ch == '[')
            {
              // this is section header
              ix = skipwhite(ix + 1);
              if (ix < 0)
              {
                m_invalidLines++;
                continue;
              }

              int i = m_sLine.IndexOf(']', ix);
              if (i == -1)
              {
                m_invalidLines++;
                continue;
              }

              m_sbTemp.Length = 0;
              // The section name is the text between '[' and the first ']', trimmed. Anything
              // after ']' is ignored. "[ ]" gives an empty name.
              m_sbTemp.Append(m_sLine, ix, i - ix);
              trimwhite(ref m_sbTemp);

              SECTION sNew = new SECTION();
              sNew.sSection = m_sbTemp.ToString();
              sNew.listEntries = new List<ENTRYVALUE>();
              m_listSections.Add(sNew);

              // Only the first License or Licence section of a .lin file gets the free-text read,
              // because the flag is cleared afterwards.
              if (bIsLinFile)
              {
                if ((string.Compare(sNew.sSection, "License", StringComparison.OrdinalIgnoreCase) == 0 ||
                  (string.Compare(sNew.sSection, "Licence", StringComparison.OrdinalIgnoreCase) == 0)))
                {
                  readOldLinFileLicense(sr);
                  bIsLinFile = false;
                }
              }

              continue;
            }
            if (m_listSections.Count == 0)
            {
              // hmm, sections must be known first
              m_invalidLines += 1;
              continue;
            }

            // add this entry to the current section, name and value are
            // trimmed of surounding white spaces

            int ixEqual = m_sLine.IndexOf('=', ix);
            if (ixEqual == -1)
            {
              m_invalidLines++;
              continue;
            }

            ENTRYVALUE eNew = new ENTRYVALUE();

            m_sbTemp.Length = 0;
            m_sbTemp.Append(m_sLine, ix, ixEqual - ix);
            trimwhite(ref m_sbTemp);
            eNew.sEntry = m_sbTemp.ToString();

            m_sbTemp.Length = 0;
            m_sbTemp.Append(m_sLine, ixEqual + 1, m_sLine.Length - ixEqual - 1);
            trimwhite(ref m_sbTemp);
            eNew.sValue = m_sbTemp.ToString();
            m_listSections[m_listSections.Count - 1].listEntries.Add(eNew);
          }
        }
      }
      catch (Exception)
      {
        return (false);
      }

      return (true);
    }
  }
}
