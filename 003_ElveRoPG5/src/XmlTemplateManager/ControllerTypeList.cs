/*
 * Keeps a lookup table of controller types and translates between them. Each entry ties a numeric
 * type id to a short XML type name, a full XML type name, a type constant and a comment. The
 * constructor seeds ids -1 and 0 and a fixed set of numbered types, and Add appends more entries
 * at the end. Every query first raises UpdateControllerList, until a handler returns true. It then
 * scans the list in insertion order and returns the first match. The file also declares a
 * serializable holder of four strings with a copying constructor, and a pair of ArrayLists for
 * slot column headers and contents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ElveRo.PG5.XmlTemplateManager
{
    #region PublicRessources
    /// <summary>Interface to hold all the controllers/plcs (for a further usage in templates)</summary>
    public class ControllerTypeList
    {
        /// <summary>
        /// Returned by GetXmlPCDTypeFromNumber when no entry carries the requested number.
        /// </summary>
        public const string sUNKOWNTYPE = "unknow pcd type";

        /// <summary>
        /// A struct, so each ControllerType.Add stores a copy. This is why the constructor can
        /// refill one local variable for every entry.
        /// </summary>
        private struct ControllerTypeDescription
        {
            public string sXmlPCDType;
            public string sXmlPCDTypeFull;
            public int iPCDTypeNumber;
            public string sPCDTypeConstant;
            public string sComments;
        };

        /// <summary>
        /// Duplicates are not rejected, and every lookup returns the first match in list order. An
        /// earlier entry therefore hides any later one with the same number or XML name.
        /// </summary>
        private List<ControllerTypeDescription> ControllerType;

        /// <summary>
        /// Holds the last handler result, so the handler is raised again on every query until it
        /// returns true.
        /// </summary>
        private bool _bDeviceListUpdated = false;
        /// <summary>
        /// Raised from inside the getters just before the scan, so any entries the handler adds are
        /// seen by that same query.
        /// </summary>
        public event ElveRo.PG5.XmlTemplateManager.UpdateControllerList UpdateControllerList;

        public ControllerTypeList()
        {
            ControllerType = new List<ControllerTypeDescription>();

            // Undefined device type
            ControllerTypeDescription controller;
            // Every field must be assigned before the first Add, because a struct local has to be
            // definitely assigned before it is copied.
            controller.iPCDTypeNumber = -1;
            controller.sXmlPCDType = "undefined";
            controller.sXmlPCDTypeFull = "undefined";
            controller.sPCDTypeConstant = string.Empty;
            controller.sComments = string.Empty;
            ControllerType.Add(controller);

            // Unknow device type
            controller.iPCDTypeNumber = 0;
            controller.sXmlPCDType = "unknow";
            controller.sXmlPCDTypeFull = "unknow";
            controller.sPCDTypeConstant = string.Empty;
            controller.sComments = string.Empty;
            ControllerType.Add(controller);

            #region ControllerList
            controller.iPCDTypeNumber = 4;
            // The numbered entries carry empty XML names. GetPCDTypeNumberFromXml("") therefore
            // skips "undefined" and "unknow" and returns 4, the first entry with an empty name.
            controller.sXmlPCDType = "";
            controller.sXmlPCDTypeFull = "";
            controller.sPCDTypeConstant = "PCD4_Mxxx";
            controller.sComments = "PCD4.M110/M12x/M14x/M240/M340";
            ControllerType.Add(controller);

            controller.iPCDTypeNumber = 5;
            controller.sXmlPCDType = "";
            controller.sXmlPCDTypeFull = "";
            controller.sPCDTypeConstant = "PCD6_M5xx";
            controller.sComments = "PCD6.M5xx";
            ControllerType.Add(controller);

            controller.iPCDTypeNumber = 6;
            controller.sXmlPCDType = "";
            controller.sXmlPCDTypeFull = "";
            controller.sPCDTypeConstant = "PCD6_Mxxx";
            controller.sComments = "PCD6.M1/M2/M3";
            ControllerType.Add(controller);

            controller.iPCDTypeNumber = 9;
            controller.sXmlPCDType = "";
            controller.sXmlPCDTypeFull = "";
            controller.sPCDTypeConstant = "PCD4_M170";
            controller.sComments = "PCD4.M170 only";
            ControllerType.Add(controller);

            controller.iPCDTypeNumber = 11;
            controller.sXmlPCDType = "";
            controller.sXmlPCDTypeFull = "";
            controller.sPCDTypeConstant = "PCD2_M910";
            controller.sComments = "PCD2.M910 only";
            ControllerType.Add(controller);

            // Number 14 is only listed when LanverexLib.IsBUESEnabled() returns false at
            // construction; the check is not repeated later.
            if (!LanverexLib.IsBUESEnabled())
            {
                controller.iPCDTypeNumber = 14;
                controller.sXmlPCDType = "";
                controller.sXmlPCDTypeFull = "";
                controller.sPCDTypeConstant = "PCD2_BUES";
                controller.sComments = string.Empty;
                ControllerType.Add(controller);
            }

            #endregion

        }

        /// <summary>
        /// Appends at the end without any check. If an existing entry has the same number or XML
        /// name, it still wins every lookup.
        /// </summary>
        public void Add(int iTypeNumber, string sXmlType, string sXmlFullType, string sTypeConstant, string sComments)
        {
            ControllerTypeDescription controller;
            controller.iPCDTypeNumber = iTypeNumber;
            controller.sXmlPCDType = sXmlType;
            controller.sXmlPCDTypeFull = sXmlFullType;
            controller.sPCDTypeConstant = sTypeConstant;
            controller.sComments = sComments;
            ControllerType.Add(controller);

        }

        /// <summary>
        /// Compares only the short XML name, with case-sensitive string equality. "unknow" yields
        /// 0, and so does a name that matches nothing, so callers cannot tell these two cases
        /// apart.
        /// </summary>
        public int GetPCDTypeNumberFromXml(string sXMLType)
        {
            if (!_bDeviceListUpdated && UpdateControllerList != null)
                _bDeviceListUpdated = UpdateControllerList();
            foreach (ControllerTypeDescription controller in ControllerType)
            {
                if (controller.sXmlPCDType == sXMLType)
                    return controller.iPCDTypeNumber;
            }

            return 0;
        }
        public string GetPCDTypeConstantFromNumber(int iPCDTypeNumber)
        {
            if (!_bDeviceListUpdated && UpdateControllerList != null)
                _bDeviceListUpdated = UpdateControllerList();
            foreach (ControllerTypeDescription controller in ControllerType)
            {
                if (controller.iPCDTypeNumber == iPCDTypeNumber)
                    return controller.sPCDTypeConstant;
            }

            // An empty result also comes back for ids -1 and 0, whose constants are empty. Use
            // GetPCDTypeConstantAndCommentFromNumber when found and not-found must be told apart.
            return string.Empty;
        }

        /// <summary>
        /// Returns true whenever the number exists, even if its constant and comment are empty as
        /// for -1. On false, both out values are set to empty strings.
        /// </summary>
        public bool GetPCDTypeConstantAndCommentFromNumber(int iPCDTypeNumber, out string sTypeConstant, out string sComment)
        {
            if (!_bDeviceListUpdated && UpdateControllerList != null)
                _bDeviceListUpdated = UpdateControllerList();
            foreach (ControllerTypeDescription controller in ControllerType)
            {
                if (controller.iPCDTypeNumber == iPCDTypeNumber)
                {
                    sTypeConstant = controller.sPCDTypeConstant;
                    sComment = controller.sComments;
                    return true;
                }
            }

            sTypeConstant = string.Empty;
            sComment = string.Empty;
            return false;
        }
        public int GetPCDTypeCount()
        {
            if (!_bDeviceListUpdated && UpdateControllerList != null)
                _bDeviceListUpdated = UpdateControllerList();
            // The count includes the -1 and 0 placeholders. With nothing added it is 7 if
            // IsBUESEnabled() was true at construction, and 8 with entry 14.
            return ControllerType.Count;
        }

        public string GetXmlPCDTypeFromNumber(int iPCDTypeNumber, bool bFullXmlPath)
        {
            if (!_bDeviceListUpdated && UpdateControllerList != null)
                _bDeviceListUpdated = UpdateControllerList();
            foreach (ControllerTypeDescription controller in ControllerType)
            {
                if (controller.iPCDTypeNumber == iPCDTypeNumber)
                {
                    // The flag chooses the full XML name over the short one. For a seeded numbered
                    // entry both are empty, so either choice returns "".
                    if (bFullXmlPath)
                        return controller.sXmlPCDTypeFull;
                    return controller.sXmlPCDType;
                }
            }

            return ControllerTypeList.sUNKOWNTYPE;

        }
        public string GetPCDTypeConstantFromXml(string sXmlPCDType)
        {
            if (!_bDeviceListUpdated && UpdateControllerList != null)
                _bDeviceListUpdated = UpdateControllerList();
            foreach (ControllerTypeDescription controller in ControllerType)
            {
                // Accepts either the full or the short name. An empty input stops at entry 4 and
                // yields "PCD4_Mxxx", because both its names are empty.
                if (controller.sXmlPCDTypeFull == sXmlPCDType || controller.sXmlPCDType == sXmlPCDType)
                    return controller.sPCDTypeConstant;
            }
            return string.Empty;
        }

    }

    /// <summary>
    /// Marked serializable so that the whole object, with its four public string fields, can be
    /// written out by .NET serialization.
    /// </summary>
    [Serializable]
    public class LanverexObjectData
    {
        public string Name;
        public string Desc;
        public string Info;
        public string Help;

        public LanverexObjectData()
        {
            Name = string.Empty;
            Desc = string.Empty;
            Info = string.Empty;
            Help = string.Empty;
        }

        /// <summary>
        /// Copies the four references. Strings are immutable, so later changes to either object do
        /// not affect the other. A null argument throws NullReferenceException.
        /// </summary>
        public LanverexObjectData(LanverexObjectData objectData)
        {
            Name = objectData.Name;
            Desc = objectData.Desc;
            Info = objectData.Info;
            Help = objectData.Help;
        }

    }


    #endregion PublicRessources


    public class SlotColumnData
    {
        /// <summary>
        /// Untyped ArrayList, so elements come back as object and must be cast when read.
        /// </summary>
        public ArrayList HeaderTexts = new ArrayList();
        public ArrayList Contents = new ArrayList();

        public SlotColumnData()
        {
        }
    }

}
