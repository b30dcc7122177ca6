/*
 * Collects data block elements in insertion order and renders them as PG5 or XX7 source text. Each
 * Add method creates an element, appends it to dbElements and returns it, so a caller can still
 * change its value before rendering. GetDb puts all IL elements first and the other elements
 * inside an optional DB or DBX header and footer. GetDbXX7 renders each element with ToStringXX7
 * and splits the output into numbered structs at "NextSlot" tags. A static table shared by every
 * instance deduplicates IL declarations until ResetILDeclaration clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElveRo.PG5.DBBuilder
{
    public class DBSourceBuilder
    {
        /// <summary>
        /// DBNumber
        /// </summary>
        public uint DbNumber
        {
            get { return iNr; }
            set { iNr = value; }
        }

        /// <summary>
        /// Chooses between DBX/EDBX and DB/EDB in GetDb. AddRange checks this flag on the segment
        /// it is given.
        /// </summary>
        public bool IsDBX { get { return bDBx; } set { bDBx = value; } }

        public string Comment { get { return sComment; } set { sComment = value; } }

        /// <summary>
        /// The numbered constructors switch on the header and footer lines. A null sComment means
        /// GetDb writes no leading comment line.
        /// </summary>
        public DBSourceBuilder(uint iNr, bool bDBx, string sComment)
        {
            this.bDBx = bDBx;
            this.iNr = iNr;
            this.sComment = sComment;
            bGeneratesStartEndStatement = true;     // always true
            dbElements = new List<ADBElement>();
        }

        public DBSourceBuilder(uint nr, bool dbx)
            : this(nr, dbx, null)
        {

        }

        /// <summary>
        /// Builds a headerless segment, with DbNumber left at 0 and no comment, meant to be merged
        /// into another builder with AddRange.
        /// </summary>
        public DBSourceBuilder()
        {
            bGeneratesStartEndStatement = false;
            dbElements = new List<ADBElement>();
        }


        /// <summary>
        /// The list keeps the same reference that is returned, so later changes to the element's
        /// Value appear in the rendered output.
        /// </summary>
        public ByteElement AddByte(byte btVal, string sComment)
        {
            ByteElement i = new ByteElement(btVal, sComment);
            dbElements.Add(i);
            return i;
        }

        public ByteElement AddByte(byte btVal)
        {
            ByteElement i = new ByteElement(btVal);
            dbElements.Add(i);
            return i;
        }

        public WordElement AddWord(ushort iValue, string sComment)
        {
            WordElement w = new WordElement(iValue, sComment);
            dbElements.Add(w);
            return w;
        }

        public WordElement AddWord(ushort iVal)
        {
            WordElement w = new WordElement(iVal);
            dbElements.Add(w);
            return w;
        }

        /// <summary>
        /// bToHex makes GetValueString render the value in hex; the overloads without it leave it
        /// false.
        /// </summary>
        public DWordElement AddDWord(uint iVal, string comment, bool bToHex)
        {
            DWordElement w = new DWordElement(iVal, comment, bToHex);
            dbElements.Add(w);
            return w;
        }

        public DWordElement AddDWord(uint iVal, string sComment)
        {
            DWordElement w = new DWordElement(iVal, sComment);
            dbElements.Add(w);
            return w;
        }

        public DWordElement AddDWord(uint iVal)
        {
            DWordElement w = new DWordElement(iVal);
            dbElements.Add(w);
            return w;
        }

        public DWordConstElement AddDWordConstant(string sVal, string comment, bool bToHex)
        {
            DWordConstElement w = new DWordConstElement(sVal, comment, bToHex);
            dbElements.Add(w);
            return w;
        }

        public DWordConstElement AddDWordConstant(string sVal, string sComment)
        {
            DWordConstElement w = new DWordConstElement(sVal, sComment);
            dbElements.Add(w);
            return w;
        }

        public DWordConstElement AddDWordConstant(string sVal)
        {
            DWordConstElement w = new DWordConstElement(sVal);
            dbElements.Add(w);
            return w;
        }

        public IntElement AddInt(short iVal, string sComment)
        {
            IntElement w = new IntElement(iVal, sComment);
            dbElements.Add(w);
            return w;
        }

        public IntElement AddInt(short iVal)
        {
            IntElement w = new IntElement(iVal);
            dbElements.Add(w);
            return w;
        }

        public LIntElement AddLInt(int iVal, string sComment)
        {
            LIntElement w = new LIntElement(iVal, sComment);
            dbElements.Add(w);
            return w;
        }

        public LIntElement AddLInt(int iVal)
        {
            LIntElement w = new LIntElement(iVal);
            dbElements.Add(w);
            return w;
        }

        public StringElement AddString(string sVal, string sComment)
        {
            StringElement w = new StringElement(sVal, sComment);
            dbElements.Add(w);
            return w;
        }

        public StringElement AddString(string sVal)
        {
            StringElement w = new StringElement(sVal);
            dbElements.Add(w);
            return w;
        }

        /// <summary>
        /// A media element counts as 4 bytes in Size whatever its value.
        /// </summary>
        public MediaElement AddMedia(ElveRo.PG5.SymbolDefinitionBuilder.SymbolType mediaType, int iValue, string sComment)
        {
            MediaElement m = new MediaElement(mediaType, iValue, sComment);
            dbElements.Add(m);
            return m;
        }

        public MediaElement AddMedia(ElveRo.PG5.SymbolDefinitionBuilder.SymbolType mediaType, int iValue)
        {
            MediaElement m = new MediaElement(mediaType, iValue);
            dbElements.Add(m);
            return m;
        }

        public SymbolElement AddSymbol(string sSymbolName, string sComment)
        {
            SymbolElement s = new SymbolElement(sSymbolName, sComment);
            dbElements.Add(s);
            return s;
        }

        public SymbolElement AddSymbol(string sSymbolName)
        {
            SymbolElement s = new SymbolElement(sSymbolName);
            dbElements.Add(s);
            return s;
        }

        /// <summary>
        /// Comment elements add 0 to Size.
        /// </summary>
        public CommentElement AddComment(string sComment)
        {
            CommentElement c = new CommentElement(sComment);
            dbElements.Add(c);
            return c;
        }

        /// <summary>
        /// Adds a entire DB!, works fine together with the KeywordDBBuilder
        /// </summary>
        /// <param name="segmentOfDB"></param>
        /// <returns></returns>
        public bool AddRange(DBSourceBuilder segmentOfDB)
        {
            // for DBx, there is no implementation possible
            if (segmentOfDB.IsDBX)
                return false;

            // Appends the same element objects, not copies, so an element changed later shows up
            // in both builders. The segment's number, comment and header are dropped.
            dbElements.AddRange(segmentOfDB.dbElements);
            return true;
        }

        /// <summary>
        /// Always returns true; the element is appended even if it is null or already in the list.
        /// </summary>
        public bool Add(ADBElement elementOfDB)
        {
            dbElements.Add(elementOfDB);
            return true;
        }

      public TagElement AddTag(string value, string comment)
      {
        TagElement t = new TagElement(value, comment);
        dbElements.Add(t);
        return t;
      }

      /// <summary>
      /// no comments are added/allowed
      /// </summary>
      /// <param name="value"></param>
      /// <returns></returns>
      public TagElement AddTag(string value)
      {
        TagElement t = new TagElement(value);
        dbElements.Add(t);
        return t;
      }

    /// <summary>
    /// Adds an IL declaration only once for each combination of symbol, opcode, type, address and
    /// sizeArray. On a repeat it returns the earlier ILElement and adds nothing, not even the
    /// attribute line. Because the table is static, a declaration made through another builder also
    /// counts as a repeat, and this builder's list then stays unchanged. sComment and sAttributsTag
    /// are not part of the key.
    /// </summary>
    public ILElement AddILDeclaration(string symbol, string opcode, string type, string address, int sizeArray, string sComment, string sAttributsTag)
    {
      // The table is created on first use and is otherwise kept across builder instances.
      if (ilDeclarationElement == null)
      {
        ilDeclarationElement = new Dictionary<string, List<object[]>>();
      }

      List<object[]> lstILStmt;
      ILElement ilExists;
      object[] element;

      if (ilDeclarationElement.TryGetValue(symbol, out lstILStmt)) // symbole exist
      {
        foreach (object[] ils in lstILStmt)
        {
          // Positions 0 to 3 hold the key parts stored below; position 4 holds the element to
          // return.
          if ((string)(ils[0]) == opcode && (string)(ils[1]) == type && (string)(ils[2]) == address && (int)(ils[3]) == sizeArray )
            return (ils[4]) as ILElement;
        }
      }
      else // new symbol
      {
        // The new list is registered before the element exists, so the lookup at the top finds
        // this symbol on the next call.
        lstILStmt = new List<object[]>();
        ilDeclarationElement.Add(symbol, lstILStmt);
      }

      // The attribute line is appended as its own IL element just before the declaration. With
      // value "A", for example, it reads "$ATTR TAGS=A".
      if (!string.IsNullOrEmpty(sAttributsTag))
      {
        AddIL(@"$ATTR" + " TAGS=" + sAttributsTag);
      }

      // With sizeArray 4 the text is "sym op type addr [4]". With 0 or a negative size there is no
      // bracket part.
      if (sizeArray > 0)
      {
        ilExists = new ILElement(string.Format("{0} {1} {2} {3} [{4}]", symbol, opcode, type, address, sizeArray), sComment);
      }
      else 
      {
        ilExists = new ILElement(string.Format("{0} {1} {2} {3}", symbol, opcode, type, address), sComment);
      }
      dbElements.Add(ilExists);

      // This layout must match the index checks in the lookup loop above.
      element = new object[] { opcode, type, address, sizeArray, ilExists }; 
      lstILStmt.Add(element);

      return ilExists;
    }


    /// <summary>
    /// Clears the shared table for every instance. Declarations already added stay in their
    /// builders' lists, but the same declaration can then be added again.
    /// </summary>
    public static void ResetILDeclaration()
    {
      ilDeclarationElement = new Dictionary<string, List<object[]>>();
    }



    public ILElement AddIL(string sILText, string sComment)
    {
      ILElement il = new ILElement(sILText, sComment);
      dbElements.Add(il);
      return il;
    }


    public ILElement AddIL(string sILText)
    {
      ILElement il = new ILElement(sILText);
      dbElements.Add(il);
      return il;
    }


    /// <summary>
    /// Writes IL elements to sbResult and everything else to sbResultTMP, then joins them with IL
    /// first. So IL text comes before the comment and the DB header, even if it was added later.
    /// For DB 10 with comment "x" and one byte 5, the second part reads "; x", "DB 10", the byte
    /// line, "EDB".
    /// </summary>
    public string GetDb()
    {
      StringBuilder sbResult = new StringBuilder();

      //Spezialbehandlung für Anhängen von symbole ADD_DECLARATION 
      StringBuilder sbResultTMP = new StringBuilder();

      int iPointer = 0;
      if (sComment != null)
      {
        sbResultTMP.AppendFormat("; {0}\r\n", sComment);
      }
      if (bGeneratesStartEndStatement)
      {
        if (bDBx)
          sbResultTMP.AppendFormat("DBX {0}\r\n", iNr);
        else
          sbResultTMP.AppendFormat("DB {0}\r\n", iNr);
      }

      while (iPointer < dbElements.Count)
      {
        ADBElement e = dbElements[iPointer];
        iPointer++;

        // Elements keep their relative order within each of the two groups.
        if (e is ILElement)
        {
          sbResult.AppendLine(e.ToString());

        }
        else
        {
          sbResultTMP.AppendLine(e.ToString());

        }
      }

      if (bGeneratesStartEndStatement)
      {
        if (bDBx)
          sbResultTMP.Append("EDBX\r\n");
        else
          sbResultTMP.Append("EDB\r\n");
      }
      // The empty line separating the IL block is written even when there are no IL elements, so
      // the text then starts with a line break.
      sbResult.AppendLine("");
      return sbResult.Append(sbResultTMP.ToString()).ToString();

    }

    // new functions for XX7

    public string GetDbXX7(string format, ref int slotNumber, string startStruct, string endStruct)
    {
      // Structs are written only when both format strings are given. Each is formatted with the
      // slot number as {0}.
      bool bDBGlobal = (startStruct != null) && (endStruct != null);

      StringBuilder sbResult = new StringBuilder();

      if (bDBGlobal)
      {
        // With startStruct "S{0}", slotNumber 3 and one NextSlot tag in the list, the output is
        // "S3", the elements, the end line for 3, "S4", the rest, the end line for 4, and the
        // caller's slotNumber becomes 4.
        sbResult.AppendLine(string.Format(startStruct, slotNumber));
      }

      foreach (ADBElement e in dbElements)
      {
        // The tag is consumed and writes no line of its own. The match is exact and
        // case-sensitive.
        if (e is TagElement && (e as TagElement).Value == "NextSlot")
        {
          if (bDBGlobal)
          {
            sbResult.AppendLine(string.Format(endStruct, slotNumber));
          }
          // The slot number advances even when no structs are written, so callers can count slots
          // across several builders.
          slotNumber++;

          if (bDBGlobal)
          {
            sbResult.AppendLine(string.Format(startStruct, slotNumber));
          }


        }
        else
        {
          // slotNumber is passed by reference, so the element's rendering can read it or move it
          // on.
          sbResult.AppendLine(e.ToStringXX7(format, ref slotNumber));
        }
      }
      if (bDBGlobal)
      {
        sbResult.AppendLine(string.Format(endStruct, slotNumber));
      }

      return sbResult.ToString();

    }

    /// <summary>
    /// Shared by every builder instance; null until the first AddILDeclaration or
    /// ResetILDeclaration call.
    /// </summary>
    private static Dictionary<string, List<object[]>> ilDeclarationElement;

    /// <summary>
    /// This public list is the one that is rendered and summed, so outside changes to it affect
    /// GetDb, GetDbXX7 and Size.
    /// </summary>
    public List<ADBElement> dbElements;

    private bool bDBx = false;
    private bool bGeneratesStartEndStatement = false;
    private uint iNr = 0;

    private string sComment = null;

    /// <summary>
    /// Returns the same list instance, not a copy.
    /// </summary>
    public List<ADBElement> dbElementsList { get { return dbElements; } }

    /// <summary>
    /// Sums each element's GetValueSize. A byte, a word and a dword give 1 + 2 + 4 = 7. IL, comment
    /// and tag elements add 0, and a string "ABC" adds 4.
    /// </summary>
    public int Size
    {
      get
      {
        int size = 0;
        foreach (ADBElement e in dbElements)
          size += e.GetValueSize();
        return size;
      }
    }

    /// <summary>
    /// A stored value only; GetDbXX7 works from its slotNumber parameter and does not read this
    /// field.
    /// </summary>
    private int sSlotNumber = 0;

    public int SlotNumber
    {
      get { return sSlotNumber; }
      set { sSlotNumber = value; }
    }


  }
}
