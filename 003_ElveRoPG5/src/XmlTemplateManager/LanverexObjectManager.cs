namespace ElveRo.PG5.XmlTemplateManager
{
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using ElveRo.PG5.IniHandler;
using ElveRo.PG5.ObjectScript;
using ElveRo.PG5.XMLTools;
using ElveRo.PG5.Messages;

public class LanverexObjectManager
{
    public static TraceSwitch ObjectManagerSwitch = new TraceSwitch("ObjectManagerSwitch", "Lanverex object manager trace switch");

    protected class Template
    {
        public string TemplateFilePath;
        public int ReferenceCount       = 0;
        public XmlDocument XmlDoc = new XmlDocument();
    }

    protected class ObjectTableData
    {
        public XmlNode XmlTemplateNode = null;
        public string  sTemplateVersionStructure;
        public string  sTemplateVersionContent;
        public Tree SlotTree = null;
        public Tree SelectorTree = null;
        public XmlNode XmlMessagesNode = null;
    }

    protected class Tree
    {
        public class Node
        {
            public string Key;
            public LanverexObjectData  Data;
            public ArrayList  Nodes = null;

            public Node(string key, LanverexObjectData data)
            {
                this.Key   = key;
                this.Data  = data;
            }
        }

        protected Node root;

        public Tree()
        {
            this.root  = new Node("", null);
        }

        public Node AddNode(Node parentNode, string key, LanverexObjectData data)
        {
            if ( parentNode == null )
                parentNode = root;

            Node  newNode = null;
            if ( parentNode.Nodes == null )
                parentNode.Nodes = new ArrayList();
            else
            {
                newNode = FindNode(parentNode, key);
                if ( newNode != null )
                    return newNode;
            }

            newNode = new Node(key, data);
            parentNode.Nodes.Add (newNode);
            return newNode;
        }

        public Node FindNode(Node parentNode, string key)
        {
            if ( parentNode == null )
                parentNode = root;

            if ( parentNode.Nodes == null )
                return null;

            for ( int index = 0; index < parentNode.Nodes.Count; index++ )
            {
                Node  node = (Node) parentNode.Nodes[index];
                if ( node.Key == key )
                    return node;
            }

            return null;
        }

        public LanverexObjectData this[int categoryIndex, int itemIndex]
        {
            get
            {
                if ( root == null ||
                     root.Nodes == null ||
                     categoryIndex >= root.Nodes.Count )
                    return null;

                Node  category = (Node) root.Nodes[categoryIndex];
                if ( itemIndex < 0 )
                    return category.Data;

                if ( category.Nodes == null ||
                     itemIndex >= category.Nodes.Count )
                    return  null;

                return ((Node) category.Nodes[itemIndex]).Data;
            }
        }
    }

    protected StringBuilder  stringBuilder = new StringBuilder(1024);
    protected ObjectScriptManager  scriptManager;

    protected const string  templateFileExt = ".saiaxml";

    protected string    sIndexFilePath;

    public ControllerTypeList  controllerTypeList = new ControllerTypeList(); // public access for controller type evaluation

    protected XmlDocument  xmlIndexDoc;

    protected string    sTemplateDirectory;
    private string  sLanguage = "en";

    protected ArrayList  templateArray = new ArrayList();
    protected Hashtable  objectTable = new Hashtable(); // contains ObjectData

    public LanverexObjectManager()
    {
    }

    //
    // Public function
    //
    public bool LoadIndex(string sLang, VersionEx templateVersionStruct, VersionEx templateVersionContent)
    {
        sLanguage = sLang;

        // build template directory and create if not exist
        sTemplateDirectory = LanverexLib.GetLanverexObjectTemplateDirectory();

        // build index file path
        sIndexFilePath     = LanverexLib.GetLanverexObjectIndexFilePath();

        // check directory, if not build exit
        if ( !Directory.Exists(sTemplateDirectory) )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Lanverex object template directory not found ('{0}') .", sTemplateDirectory));
            return false;
        }

        bool  LoadFailed = false;

        // load index file
        // prepare reader rules
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        readerSettings.DtdProcessing           = DtdProcessing.Prohibit;
        readerSettings.MaxCharactersFromEntities = 6000; // little margin to be able to check if the limit has been exceeded
        // create a secure XmlReader with the previous rules
        this.xmlIndexDoc = new XmlDocument();
        this.xmlIndexDoc.XmlResolver = null; // suppress resolver

        XmlElement  xRootElement = null;
        try
        {
            using (XmlReader reader = XmlReader.Create(sIndexFilePath, readerSettings))
            {
                this.xmlIndexDoc.Load(reader);
            }

            xRootElement = xmlIndexDoc.DocumentElement;
            if ( xRootElement == null ||
                 xRootElement.Name != "LanverexObjectIndex" )
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, "Error: invalid index file, missing 'LanverexObjectIndex' node.");
                return false;
            }
        }
        catch (Exception  e)
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: loading index file failed ('{0}').", e.Message));

            // file not exist or load failed, build index file
            LoadFailed = true;
            xmlIndexDoc = null;
        }

        if ( !LoadFailed )
        {
            // test language
            if ( xRootElement.HasAttribute("lang") )
            {
                if ( xRootElement.Attributes["lang"].Value != sLang )
                    LoadFailed = true;
            }
            else
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, "Error: Read language attribute failed.");
                LoadFailed = true;
            }
        }

        // get file list from template directory
        StringCollection  fileList = new StringCollection();
        {
            string  pattern = "*" + templateFileExt;
            DirectoryInfo  directoryPath = new DirectoryInfo(sTemplateDirectory);

            // get all files in this directory
            foreach ( FileInfo  fileInfo in directoryPath.GetFiles(pattern) )
            {
                if ( fileInfo.FullName != sIndexFilePath )
                    fileList.Add(fileInfo.FullName);
            }

            // continue for subdirectories
            foreach ( DirectoryInfo  directory in directoryPath.GetDirectories() )
            {
                foreach ( FileInfo  fileInfo in directory.GetFiles(pattern) )
                {
                    fileList.Add(fileInfo.FullName);
                }
            }
        }

        // check change
        if ( !LoadFailed && xRootElement != null )
        {
            foreach ( XmlNode  fileNode in xRootElement.SelectNodes("FileList/File") )
            {
                try
                {
                    string  relativeFilePath = fileNode.Attributes["path"].Value;
                    string  fullPath = LanverexLib.GetFullPath(sTemplateDirectory, relativeFilePath);

                    // check file exist
                    if ( fileList.IndexOf(fullPath) >= 0 )
                    {
                        string  sIsoDateTime = fileNode.Attributes["datetime"].Value;
                        int  length = int.Parse(fileNode.Attributes["length"].Value);

                        FileInfo  fileInfo = new FileInfo(fullPath);

                        // length
                        if ( fileInfo.Length != length )
                            LoadFailed = true;
                        // date/time
                        if ( sIsoDateTime != LanverexLib.DateTimeToString(fileInfo.LastWriteTime) )
                            LoadFailed = true;
                    }
                    else
                        LoadFailed = true; // file not exist in this directory
                }
                catch
                {
                    LoadFailed = true;
                }

                if ( LoadFailed )
                    break;
            }
        }

        // new file(s) in the directory
        if ( !LoadFailed )
        {
            foreach ( string  fullPath in fileList )
            {
                string  relativeFilePath = LanverexLib.GetRelativePath(sTemplateDirectory, fullPath);

                string  path = string.Format("FileList/File[@path='{0}']", relativeFilePath);
                if ( xmlIndexDoc.DocumentElement.SelectSingleNode(path)== null )
                    LoadFailed = true;
            }
        }

        // create inde file
        if ( LoadFailed )
        {
            try
            {
                this.xmlIndexDoc = new XmlDocument();
                {
                    XmlDeclaration  xDecl = xmlIndexDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                    XmlElement      xRootElement2 = xmlIndexDoc.CreateElement("LanverexObjectIndex");
                    xRootElement2.SetAttribute("lang", sLang);
                    // Add the new node to the document.
                    xmlIndexDoc.InsertBefore (xDecl, xmlIndexDoc.DocumentElement);
                    xmlIndexDoc.AppendChild (xRootElement2);
                }

                {
                    XmlComment  comment = xmlIndexDoc.CreateComment ("Index file created by Lanverex Hardware Configurator, do not edit");
                    xmlIndexDoc.InsertBefore (comment, xmlIndexDoc.DocumentElement);
                }

                // load all templates files
                foreach ( string  fullPath in fileList )
                {
                    try
                    {
                        processFile(fullPath, sLang, templateVersionStruct, templateVersionContent);
                    }
                    catch ( Exception e )
                    {
                        Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Read file failed ('{0}').", e.Message));
                    }
                }

                xmlIndexDoc.Save(sIndexFilePath);
            }
            catch ( Exception  e )
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Create index file failed ('{0}').", e.Message));
                return false;
            }
        }

        this.controllerTypeList.UpdateControllerList += new UpdateControllerList(this.ControllerTypeList_UpdateControllerList);

        return true;
    }

    //
    // Protected functions
    //
    protected void processFile(string fullPath, string lang, VersionEx templateVersionStruct, VersionEx templateVersionContent)
    {
        // load file
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        readerSettings.DtdProcessing           = DtdProcessing.Prohibit;
        readerSettings.MaxCharactersFromEntities = 6000; // little margin to be able to check if the limit has been exceeded
        // create a secure XmlReader with the previous rules
        XmlDocument  xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null; // suppress resolver

        try
        {
            using (XmlReader reader = XmlReader.Create(fullPath, readerSettings))
            {
                xmlDoc.Load(reader);
            }
        }
        catch (Exception  e)
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: load '{0}' XML document failed ('{1}').", fullPath, e.Message));
            return;
        }

        // get root node
        XmlNode  xRootElement = xmlDoc.DocumentElement;
        if ( xRootElement == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Invalid XML file ('{0}').", fullPath));
            return;
        }

        // index root element
        XmlNode  xioRootElement = this.xmlIndexDoc.DocumentElement;

        // add file reference
        FileInfo  fileInfo = new FileInfo(fullPath);
        XmlElement  xFileNode;
        xFileNode = xmlIndexDoc.CreateElement("File");
        xFileNode.SetAttribute("path", LanverexLib.GetRelativePath(sTemplateDirectory, fullPath));
        xFileNode.SetAttribute("datetime", LanverexLib.DateTimeToString(fileInfo.LastWriteTime));
        xFileNode.SetAttribute("length", fileInfo.Length.ToString());

        XmlNode  xFileListNode = xioRootElement.SelectSingleNode("FileList");
        if ( xFileListNode == null )
        {
            xFileListNode = xmlIndexDoc.CreateElement("FileList");
            xioRootElement.AppendChild(xFileListNode);
        }
        xFileListNode.AppendChild(xFileNode);

        // remove all foreign nodes
        PropTool.RemoveForeignNodes(xRootElement, lang);

        // check template version
        if ( xRootElement.Attributes["VersionStruct"] == null || xRootElement.Attributes["VersionContent"] == null ||
             VersionEx.Parse(xRootElement.Attributes["VersionStruct"].Value, '.') != templateVersionStruct ||
             VersionEx.Parse(xRootElement.Attributes["VersionContent"].Value, '.') != templateVersionContent )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Warning: XML document to old ('{0}').", fullPath));
            return;
        }

        // get all <family>
        XmlNodeList  xFamilyNodeList = xRootElement.SelectNodes("Family");
        foreach ( XmlNode  xFamilyNode in  xFamilyNodeList )
        {
            // get code family (controller, onboard, iomodule etc) name
            XmlAttribute  name = xFamilyNode.Attributes["name"];
            if ( name == null )
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Missing family name in '{0}'.", fullPath));
                continue;
            }
            if ( !isValidName(name.Value) )
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Invalid family name in '{0}' ('{1}').", fullPath, name.Value));
                continue;
            }

            // get favorits
            string  sXPath = string.Format("//Family[@name='{0}']", name.Value);
            XmlNode  xFavFamilyNode = xmlIndexDoc.SelectSingleNode(sXPath);
            if ( xFavFamilyNode == null)
            {
                // family node not exist, add one 

                // create family node
                XmlElement  newFamilyNode = xmlIndexDoc.CreateElement("Family");
                newFamilyNode.SetAttribute("name", name.Value);

                // add this node to index
                xFavFamilyNode = xmlIndexDoc.DocumentElement.AppendChild(newFamilyNode);
            }
            addChild(xFamilyNode, xFavFamilyNode, "Desc");
            addChild(xFamilyNode, xFavFamilyNode, "Info");
            addChild(xFamilyNode, xFavFamilyNode, "Help");

            // get all <category> belong to this family
            XmlNodeList xCategoryNodeList = xFamilyNode.SelectNodes("Category");
            foreach ( XmlNode xCategoryNode in  xCategoryNodeList )
            {
                // get Category name
                XmlAttribute  categoryName = xCategoryNode.Attributes["name"];
                if ( categoryName == null )
                {
                    Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Missing category name in '{0}'.", fullPath));
                    continue;
                }
                if ( !isValidName(categoryName.Value) )
                {
                    Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Invalid category name in '{0}' ('{1}').", fullPath, categoryName.Value));
                    continue;
                }
                bool  isControllerCategory = categoryName.Value.StartsWith("controller");

                sXPath = string.Format("Category[@name='{0}']", categoryName.Value);
                XmlNode  xFavCategoryNode = xFavFamilyNode.SelectSingleNode(sXPath);
                if ( xFavCategoryNode == null)
                {
                    // create category node
                    XmlElement  newCategoryNode = xmlIndexDoc.CreateElement("Category");
                    newCategoryNode.SetAttribute("name", categoryName.Value);

                    // add this node to index
                    xFavCategoryNode = xFavFamilyNode.AppendChild(newCategoryNode);
                }
                addChild(xCategoryNode, xFavCategoryNode, "Desc");
                addChild(xCategoryNode, xFavCategoryNode, "Info");
                addChild(xCategoryNode, xFavCategoryNode, "Help");

                // get all <object> for this <category>
                XmlNodeList xObjectNodeList = xCategoryNode.SelectNodes("Object");
                foreach ( XmlNode  xObjectNode in  xObjectNodeList )
                {
                    // get <object> name
                    XmlAttribute  objectName = xObjectNode.Attributes["name"];
                    if ( objectName == null )
                    {
                        Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Missing object name in '{0}'.", fullPath));
                        continue;
                    }
                    if ( !isValidName(objectName.Value) )
                    {
                        Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Invlid object name in '{0}' ('{1}').", fullPath, objectName.Value));
                        continue;
                    }

                    string  pcdtype = null;
                    if ( isControllerCategory )
                    {
                        sXPath = "PropertyList/Category[@name='system']/Item[@name='typenumber']/Default";
                        XmlNode  xProp = xObjectNode.SelectSingleNode(sXPath);
                        if ( xProp != null )
                        {
                            pcdtype = xProp.InnerText;
                        }
                    }

                    // check device already exist in the favorits
                    sXPath = string.Format("Object[@name='{0}']", objectName.Value);
                    if ( xFavCategoryNode.SelectSingleNode(sXPath) != null )
                    {
                        Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: multi-defined object in '{0}' (XPath : '{1}').", fullPath, sXPath));
                        continue;
                    }

                    XmlElement  newObject = xmlIndexDoc.CreateElement("Object");
                    newObject.SetAttribute("name", objectName.Value);
                    newObject.SetAttribute("path", LanverexLib.GetRelativePath(sTemplateDirectory, fullPath));

                    addChild(xObjectNode, newObject, "Desc");
                    addChild(xObjectNode, newObject, "Info");
                    addChild(xObjectNode, newObject, "Help");

                    if ( !string.IsNullOrEmpty(pcdtype) )
                    {
                        XmlElement  newPcdTypeNode = xmlIndexDoc.CreateElement("PcdType");
                        newPcdTypeNode.InnerText = pcdtype;
                        newObject.AppendChild(newPcdTypeNode);
                    }

                    // add to the category node
                    xFavCategoryNode.AppendChild (newObject);
                }
            }
        }
    }

    protected static bool isValidName(string  name)
    {
        // should not contains '.'

        if ( name.IndexOf('.') >= 0 )
            return false;

        return  true;
    }

    [Conditional("DEBUG")]
    protected void checkNames(string[]  names)
    {
        if ( names == null || names.Length < 1 || names.Length > 3)
            return;

        for ( int index = 0; index < names.Length; index++ )
        {
            if ( isValidName(names[index]) )
                continue;

            break;
        }
    }

    protected void addChild(XmlNode sourceNode, XmlNode destNode, string nodeName)
    {
        XmlNode  xSourceNode = sourceNode.SelectSingleNode(nodeName);

        XmlNode  xDestNode   = destNode.SelectSingleNode(nodeName);
        if ( xDestNode == null )
        {
            xDestNode = xmlIndexDoc.CreateElement(nodeName);
            destNode.AppendChild(xDestNode);
        }

        // if already init
        if ( xDestNode.InnerText.Length != 0 )
            return;

        if ( xSourceNode == null || xSourceNode.InnerText.Length == 0)
            return;

        xDestNode.InnerText = xSourceNode.InnerText;
    }

    [Conditional("DEBUG")]    
    protected void dumpNodes(XmlNode node)
    {
    }

    [Conditional("DEBUG")]    
    private void _dumpNodes(XmlNode node)
    {
        if ( node == null )
            node = xmlIndexDoc.DocumentElement;

        while ( node != null )
        {
            string.Format("Node {0}='{1}'", node.Name, node.Value);

            XmlAttributeCollection xAttribs = node.Attributes;
            if ( xAttribs != null )
            {
                for ( int index = 0; index < xAttribs.Count; index++ )
                {
                    XmlAttribute xAttrib = xAttribs[index];
                    string.Format("    Attribute {0}='{1}'", xAttrib.Name, xAttrib.Value);
                }
            }

            XmlNode  xChildNode = node.FirstChild;

            node = node.NextSibling;
        }
    }

    protected XmlNodeList indexGetNodes( string family, string category)
    {
        XmlNodeList  xNodeList = null;

        // add root element
        string  sXPath=null;
        if ( string.IsNullOrEmpty(family) )
        {
            sXPath = string.Format("descendant::Category[@name='{0}']", category);
        }
        else
        {
            if ( string.IsNullOrEmpty(category) )
                sXPath = string.Format("Family[@name='{0}']", family);
            else
                sXPath = string.Format("Family[@name='{0}']/Category[@name='{1}']", family, category);
        }

        try
        {
            xNodeList = this.xmlIndexDoc.DocumentElement.SelectNodes(sXPath);
        }
        catch ( Exception )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Invalid xpath statement '{0}'.", sXPath));
            return null;
        }

        return  xNodeList;
    }

    protected XmlNode findObjectNode(XmlDocument  xmlDocument, string  objectName)
    {
        string[] names = objectName.Split('.');

        // object syntax = family.category.object
        //                 family.category
        //                 family

        string  sXPath=null;
        switch ( names.Length )
        {
        case 1:
            sXPath = string.Format("Family[@name='{0}']", names[0]);
            break;
        case 2:
            sXPath = string.Format("Family[@name='{0}']/Category[@name='{1}']", names[0], names[1]);
            break;
        case 3:
            sXPath = string.Format("Family[@name='{0}']/Category[@name='{1}']/Object[@name='{2}']", names[0], names[1], names[2]);
            break;
        default:
            return null;
        }

        XmlNode  xObjectNode = null;
        try
        {
            xObjectNode = xmlDocument.DocumentElement.SelectSingleNode(sXPath);
        }
        catch ( Exception )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Invalid xpath statement '{0}'.", sXPath));
            return null;
        }

        return  xObjectNode;
    }

    protected static XmlNode findMessageNode(XmlDocument  xmlDocument)
    {
        XmlNode  xMessageNode = null;

        // add root element
        string  sXPath = "MessageList";

        try
        {
            xMessageNode = xmlDocument.DocumentElement.SelectSingleNode(sXPath);
        }
        catch ( Exception )
        {
            return null;
        }

        return  xMessageNode;
    }

    protected static void findTemplateVersions(XmlDocument  xmlDocument, out string  sVersionStructure, out string  sVersionContent)
    {
        sVersionStructure = string.Empty;
        sVersionContent   = string.Empty;

        XmlNode  xRootElement = xmlDocument.DocumentElement;
        if ( xRootElement == null )
            return;

        if ( ((XmlElement)xRootElement).HasAttribute("VersionStruct") )
            sVersionStructure = xRootElement.Attributes["VersionStruct"].Value;

        if ( ((XmlElement)xRootElement).HasAttribute("VersionContent") )
            sVersionContent   = xRootElement.Attributes["VersionContent"].Value;
    }

    protected LanverexObjectData  getObjectData(XmlNode  node)
    {
        LanverexObjectData  data = new LanverexObjectData();

        XmlNode  xNode = node.SelectSingleNode(string.Format("Desc[@lang='{0}']", sLanguage));
        if ( xNode != null )
        {
            data.Desc = xNode.InnerText;
        }
        else
        {
            // get defaukt desc
            xNode = node.SelectSingleNode("Desc");
            if ( xNode != null )
            {
                data.Desc = xNode.InnerText;
            }
            else
                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Missing <Desc> on '{0}'.", node.Attributes["name"].Value));
        }

        xNode = node.SelectSingleNode(string.Format("Info[@lang='{0}']", sLanguage));
        if ( xNode != null )
        {
            data.Info = xNode.InnerText;
        }
        else
        {
            xNode = node.SelectSingleNode("Info");
            if ( xNode != null )
            {
                data.Info = xNode.InnerText;
            }
        }

        xNode = node.SelectSingleNode(string.Format("Help[@lang='{0}']", sLanguage));
        if ( xNode != null )
        {
            data.Help = xNode.InnerText;
        }
        else
        {
            xNode = node.SelectSingleNode("Help");
            if ( xNode != null )
            {
                data.Help = xNode.InnerText;
            }
        }

        return data;
    }

    //
    // Public functions
    //
    public LanverexObjectData GetObjectData(string objectName)
    {
        XmlNode  xNode = findObjectNode(this.xmlIndexDoc, objectName);
        if ( xNode == null )
        {
            if ( objectName == "reserved")
                return new LanverexObjectData() { Name = "reserved" };

            return null;
        }

        LanverexObjectData  data = getObjectData(xNode);
        if ( data == null )
            return null;

        data.Name = objectName;

        return  data;
    }

    public string GetFullObjectNameFromObjectName(string name)
    {
        string sXPath = string.Format("//Object[@name='{0}']", name);
        try
        {
            XmlNode xNode = this.xmlIndexDoc.SelectSingleNode(sXPath);
            string category = xNode.ParentNode.Attributes["name"].InnerText;
            string family = xNode.ParentNode.ParentNode.Attributes["name"].InnerText;
            return string.Format("{0}.{1}.{2}", family, category, name);
        }
        catch (System.NullReferenceException)
        {
            return null;
        }
    }

    public string[] GetAllFullObjectNamesFromObjectName(string name)
    {
        string sXPath = string.Format("//Object[@name='{0}']", name);
        List<string> values = new List<string>();
        try
        {
            XmlNodeList xList = this.xmlIndexDoc.SelectNodes(sXPath);
            if ( xList == null )
                return null;
            foreach (XmlNode xNode in xList)
            {
                string category = xNode.ParentNode.Attributes["name"].InnerText;
                string family = xNode.ParentNode.ParentNode.Attributes["name"].InnerText;
                values.Add(string.Format("{0}.{1}.{2}", family, category, name));
            }
        }
        catch (System.NullReferenceException)
        {
            return null;
        }
        return values.ToArray();
    }


    public string GetObjectVersionStructure(string objectName)
    {
        ObjectTableData objectData = getObjectTableData(objectName);
        if ( objectData == null )
            return  null;

        return  objectData.sTemplateVersionStructure;
    }

    public XmlNode GetTemplateNodeFirmwareVersion(string objectName)
    {
        string xpath = "PropertyList/Category[@name='firmware']";
        return GetTemplateNode(objectName, xpath);
    }

    public string GetObjectVersionContent(string objectName)
    {
        ObjectTableData objectData = getObjectTableData(objectName);
        if ( objectData == null )
            return  null;

        return  objectData.sTemplateVersionContent;
    }

    public ArrayList GetMultipleObjectsData(string family, string category)
    {
        ArrayList  objectList = new ArrayList();

        try
        {
            XmlNodeList  xNodeList = indexGetNodes(family, category);

            if ( xNodeList == null || xNodeList.Count == 0 )
                return  objectList;

            foreach ( XmlNode xNode in xNodeList )
            {
                // get object under this node
                foreach ( XmlNode xObjectNode in xNode.SelectNodes("descendant::Object") )
                {
                    XmlNode  xParentNode      = xObjectNode.ParentNode;
                    XmlNode  xGrandParentNode = xParentNode.ParentNode;

                    LanverexObjectData  objectData = getObjectData(xObjectNode);
                    objectData.Name = string.Format
                    (
                        "{0}.{1}.{2}",
                        xGrandParentNode.Attributes["name"].Value,
                        xParentNode.Attributes["name"].Value,
                        xObjectNode.Attributes["name"].Value
                    );
                    objectList.Add(objectData);
                }
            }
        }
        catch ( Exception  e )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Get multiple object failed ('{0}').", e.Message));
        }

        return  objectList;
    }


    // Return the template XML file name with absolute path
    protected string indexGetTemplateFilePath(string  objectName)
    {
        try
        {
            XmlNode objectNode = findObjectNode(xmlIndexDoc, objectName);

            if ( objectNode == null )
                return null;

            string  relativeFilePath = objectNode.Attributes["path"].Value;

            if ( relativeFilePath == null || relativeFilePath.Length == 0 )
                return null;

            // create the full path
            return LanverexLib.GetFullPath(LanverexLib.GetLanverexObjectTemplateDirectory(), relativeFilePath);
        }
        catch ( Exception  e )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: template file not found for '{0}' ('{1}').", objectName, e.Message));
        }

        return null;
    }

    public string Language
    {
        get
        {
            return sLanguage;
        }
    }

    protected XmlNode loadTemplateFile(string objectName, out XmlNode  xMessagesNode,
                                       out string  sVersionStructure, out string  sVersionContent)
    {
        xMessagesNode = null;
        sVersionStructure = string.Empty;
        sVersionContent   = string.Empty;

        if ( string.IsNullOrEmpty(objectName) )
            return null;

        // get template dependancy from index file
        string filePath = indexGetTemplateFilePath(objectName);
        if ( filePath == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Object '{0}' not defined .", objectName));
            return null;
        }
        string  fileKey = filePath.ToUpper(LanverexLib.CultureInfoGB);

        // check if file already loaded
        Template  template = findTemplate(fileKey);
        if ( template == null )
        {
            // file not yet loaded, load it

            template = new Template();

            try
            {
                template.XmlDoc.XmlResolver = null; // suppress resolver
                template.XmlDoc.Load(filePath);
            }
            catch
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Invalid template file ('{0}').", filePath));
                return null;
            }

            template.TemplateFilePath = fileKey;
        }

        // get content of the template
        XmlNode xNode = findObjectNode(template.XmlDoc, objectName);
        if ( xNode == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Object not found ('{0}').", objectName));
            return null;
        }

        // update ref count and template tree
        template.ReferenceCount++;
        if ( !templateArray.Contains(template) )
            templateArray.Add(template);

        xMessagesNode = findMessageNode(template.XmlDoc);

        findTemplateVersions(template.XmlDoc, out sVersionStructure, out sVersionContent);

        // return content node
        return  xNode;
    }

    protected Template findTemplate(string templateFilePath)
    {
        // search in template tree
        if ( templateArray != null )
        {
            for ( int index = 0; index < templateArray.Count; index++ )
            {
                Template  template = (Template)templateArray[index];

                if ( template.TemplateFilePath == templateFilePath )
                    return  template;
            }
        }

        return null;
    }

    protected int unloadTemplateFile(string  objectName)
    {
        // get template dependancy from index file
        string filePath = this.indexGetTemplateFilePath(objectName);
        if ( filePath == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Template file not found ('{0}').", filePath));
            return 0;
        }
        filePath = filePath.ToUpper(LanverexLib.CultureInfoGB);

        // find the file
        Template  template = findTemplate(filePath);
        if ( template == null )
            return 0;

        // update ref count and template tree
        if ( template.ReferenceCount > 0 )
            template.ReferenceCount --;

        if ( template.ReferenceCount == 0 )
        {
            template.XmlDoc.RemoveAll();
            templateArray.Remove(template);
        }

        return  template.ReferenceCount;
    }

    protected XmlNode getPropertyListNode(string objectName)
    {
        ObjectTableData objectData = getObjectTableData(objectName);
        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: Object not found in ObjectTable ('{0}').", objectName));
            return null;
        }

        // return property node
        return objectData.XmlTemplateNode.SelectSingleNode("PropertyList");
    }

    public XmlNode GetTemplateNode(string objectName, string xpath)
    {
        ObjectTableData objectData = getObjectTableData(objectName);
        if ( objectData == null )
            return  null;

        if ( string.IsNullOrEmpty(xpath) )
            return objectData.XmlTemplateNode;

        XmlNode  xContent = null;
        try
        {
            xContent = objectData.XmlTemplateNode.SelectSingleNode(xpath);
        }
        catch
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Invalid xpath for finding template node ('{0}').", objectName));
            return null;
        }

        return  xContent;
    }

    public static string GetNameAttribute(XmlNode node)
    {
        if ( node.Attributes.Count == 0 || node.Attributes["name"] == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, "Warning: missing 'name' attribute.");
            return null;
        }

        return node.Attributes["name"].Value;
    }

    public string GetObjectAttribute(string objectName, string attributeName)
    {
        ObjectTableData objectData = getObjectTableData(objectName);
        if ( objectData == null || objectData.XmlTemplateNode == null )
            return null;

        if ( objectData.XmlTemplateNode.Attributes.Count == 0 || objectData.XmlTemplateNode.Attributes[attributeName] == null )
            return null;

        return objectData.XmlTemplateNode.Attributes[attributeName].Value;
    }

    protected ObjectTableData getObjectTableData(string objectName)
    {
        ObjectTableData  objectData = (ObjectTableData) objectTable[objectName];
        if ( objectData == null )
        {
            // load xmlTemplateNode file
            XmlNode xMessagesNode;
            string  sVersionStructure;
            string  sVersionContent;
            XmlNode xContentNode = loadTemplateFile(objectName, out xMessagesNode, out sVersionStructure, out sVersionContent);
            if ( xContentNode == null )
                return null;

            // make link to it
            objectData = new ObjectTableData();
            objectData.XmlTemplateNode  = xContentNode;
            objectData.sTemplateVersionStructure  = sVersionStructure;
            objectData.sTemplateVersionContent    = sVersionContent;
            objectData.XmlMessagesNode  = xMessagesNode;

            objectTable.Add(objectName, objectData);
        }

        return  objectData;
    }

    public void UnreferenceObject(string  objectName)
    {
        // unload xmlTemplateNode file
        if ( unloadTemplateFile(objectName) == 0 )
        {
            // remove it from cache
            if ( objectTable.ContainsKey(objectName) )
                objectTable.Remove(objectName);
        }
    }

    protected XmlNode getMessagesNode(string  sObjectName)
    {
        ObjectTableData  objectData = (ObjectTableData)this.objectTable[sObjectName];
        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Messages not found for '{0}'.", sObjectName));
            return null;
        }

        // return property node
        return objectData.XmlMessagesNode;
    }

    public void ClearObjectTable()
    {
        objectTable.Clear();
    }

    private bool ControllerTypeList_UpdateControllerList()
    {
        ArrayList controller = this.GetMultipleObjectsData(string.Empty, "controller");
        bool success = ControllerTypeList_UpdateList(controller);

        controller = this.GetMultipleObjectsData(string.Empty, "controllerethernetrio");
        success &= ControllerTypeList_UpdateList(controller);

        controller = this.GetMultipleObjectsData(string.Empty, "controllersmartrio");
        success &= ControllerTypeList_UpdateList(controller);

        if (LanverexLib.IsBUESEnabled())
        {
                controller = this.GetMultipleObjectsData(string.Empty, "controllerbues");
                success &= ControllerTypeList_UpdateList(controller);
        }

        controller = this.GetMultipleObjectsData(string.Empty, "controllereline");
        success &= ControllerTypeList_UpdateList(controller);

        controller = this.GetMultipleObjectsData(string.Empty, "controllerirm");
        success &= ControllerTypeList_UpdateList(controller);

        return success;
    }

    private bool ControllerTypeList_UpdateList(System.Collections.ArrayList controller)
    {
        foreach (LanverexObjectData obj in controller)
        {
            ObjectTableData data = this.getObjectTableData(obj.Name);
            if (data == null)
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Object table data not found for '{0}'.", obj.Name));
                continue;
            }

            XmlNode system = data.XmlTemplateNode.SelectSingleNode("PropertyList/Category[@name='system']");
            if (system == null)
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: 'system' properties category not found for '{0}'.", obj.Name));
                continue;
            }

            XmlNode n = system.SelectSingleNode("Item[@name='typenumber']/Default");
            if (n == null)
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: type number not found for '{0}'.", obj.Name));
                continue;
            }

            int typeNumber;
            if (!int.TryParse(n.InnerText, out typeNumber))
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: type number not valid for '{0}'.", obj.Name));
                continue;
            }

            n = system.SelectSingleNode("Item[@name='typeconstant']/Default");
            if (n == null)
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: type constant not found for '{0}'.", obj.Name));
                continue;
            }

            string typeConstant = n.InnerText;

            n = system.SelectSingleNode("Item[@name='typecomment']/Default");
            if (n == null)
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: type comment not found for '{0}'.", obj.Name));
                continue;
            }

            string typeComment = n.InnerText;
            string typeName = obj.Name.Substring(obj.Name.LastIndexOf('.') + 1);

            Trace.WriteLineIf(ObjectManagerSwitch.TraceVerbose, string.Format("Verbose: add controller type '{0}' with type constant '{1}' = '{2}'.", obj.Name, typeConstant, typeNumber.ToString()));
            controllerTypeList.Add(typeNumber, typeName, obj.Name, typeConstant, typeComment);
        }
        return true;
    }

    //
    // object selector methodes
    //
    protected Tree  createSelectorTree(XmlNode  xmlTemplateNode)
    {
        Tree  selectorTree = new Tree();

        _createSelectorTree(selectorTree, xmlTemplateNode);

        return  selectorTree;
    }

    protected Tree  _createSelectorTree(Tree selectorTree, XmlNode xmlTemplateNode)
    {
        try
        {
            XmlNode  xSlotListNode = xmlTemplateNode.SelectSingleNode("SlotList");
            if ( xSlotListNode == null )
                return null;

            // xpath := 'descendant::Obj'
            XmlNodeList  xObjectNodeList = xSlotListNode.SelectNodes("descendant::Obj");
            if ( xObjectNodeList == null )
                return null; // no data, exit

            foreach ( XmlNode xObjectNode in xObjectNodeList )
            {
                // check object limitation
                string[] names = xObjectNode.InnerText.Split('.');
                if ( names.Length != 2 && names.Length != 3 )
                {
                    Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: invalid Obj entry '{0}'.", xObjectNode.InnerText));
                    continue;
                }

                string  categoryFullName = string.Format("{0}.{1}", names[0], names[1]);
                XmlNode  xCategoryNode = this.findObjectNode(this.xmlIndexDoc, categoryFullName);
                if ( xCategoryNode == null )
                {
                    Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: no object defines in the category '{0}'.", categoryFullName));
                    continue;
                }

                int  objectCount = names.Length;
                Tree.Node  categoryNode = selectorTree.FindNode(null, categoryFullName);
                if ( categoryNode == null )
                {
                    // add category node
                    LanverexObjectData  data = this.getObjectData(xCategoryNode);
                    data.Name = categoryFullName;

                    categoryNode = selectorTree.AddNode(null, categoryFullName, data);
                }

                if ( objectCount == 3)
                {
                    // insert single node
                    string  fullObjectName = xObjectNode.InnerText;
                    XmlNode  xObject2Node = this.findObjectNode(this.xmlIndexDoc, fullObjectName);
                    if ( xObject2Node == null )
                    {
                        Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: no object defines in the index '{0}'.", fullObjectName));
                        continue;
                    }

                    if ( selectorTree.FindNode(categoryNode, fullObjectName) != null )
                    {
                        continue; // already exist, ignore it
                    }

                    // add object node
                    LanverexObjectData  data2 = this.getObjectData(xObject2Node);
                    data2.Name = fullObjectName;

                    selectorTree.AddNode(categoryNode, fullObjectName, data2);

                    // recursiv call to insert child object
                    ObjectTableData  objectData = this.getObjectTableData(fullObjectName);
                    _createSelectorTree(selectorTree, objectData.XmlTemplateNode);
                }
                else if ( objectCount == 2 )
                {
                    // insert all object of this category
                    XmlNodeList  xCategoryObjectNodeList = xCategoryNode.SelectNodes("Object");
                    if ( xCategoryObjectNodeList == null || xCategoryObjectNodeList.Count == 0 )
                    {
                        Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: No object defines in the category '{0}'.", categoryFullName));
                        continue;
                    }

                    foreach ( XmlNode xObjectNode2 in xCategoryObjectNodeList )
                    {
                        string  objectName = GetNameAttribute(xObjectNode2);
                        string  fullObjectName = string.Format("{0}.{1}", xObjectNode.InnerText, objectName);

                        if ( selectorTree.FindNode(categoryNode, fullObjectName) != null )
                        {
                            continue; // already exist, ignore it
                        }

                        // add object node
                        LanverexObjectData  data2 = this.getObjectData(xObjectNode2);
                        data2.Name = fullObjectName;

                        selectorTree.AddNode(categoryNode, fullObjectName, data2);

                        // recursiv call to insert child object
                        ObjectTableData  objectData = this.getObjectTableData(fullObjectName);
                        _createSelectorTree(selectorTree, objectData.XmlTemplateNode);
                    }
                }
            }
        }
        catch ( Exception e )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Create selector tree failed ('{0}').", e.Message));
            return null;
        }

        return  selectorTree;
    }

    protected Tree  createSlotTree(XmlNode  xmlTemplateNode)
    {
        Tree  slotTree = new Tree();

        try
        {
            // xpath := 'descendant::SlotList'
            XmlNode  xSlotListNode = xmlTemplateNode.SelectSingleNode("descendant::SlotList");
            if ( xSlotListNode == null )
                return null;

            // create device category slut Tree
            XmlNodeList  xSlotCategoryNodeList = xSlotListNode.SelectNodes("Category");
            if ( xSlotCategoryNodeList == null )
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, "Error: No <Category> nodes found.");
                return null;
            }

            foreach ( XmlNode xSlotCategoryNode in xSlotCategoryNodeList )
            {
                string  slotCategoryName = GetNameAttribute(xSlotCategoryNode);
                Tree.Node  slotCategory = slotTree.FindNode(null, slotCategoryName);
                if ( slotCategory != null )
                {
                    Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Category already defined ('{0}').", slotCategoryName));
                    return  null;
                }

                LanverexObjectData  data = getObjectData(xSlotCategoryNode);
                data.Name = slotCategoryName;

                slotCategory = slotTree.AddNode (null, slotCategoryName, data);

                // create category slut Tree
                XmlNodeList  xSlotNodeList = xSlotCategoryNode.SelectNodes("Slot");
                if ( xSlotNodeList == null )
                {
                    Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: No <Slot> nodes found ('{0}').", slotCategoryName));
                    continue;
                }

                foreach ( XmlNode  xSlotNode in xSlotNodeList )
                {
                    string  slotName = GetNameAttribute(xSlotNode);
                    string  slotFullName = string.Format("{0}.{1}", slotCategoryName, slotName);

                    if ( slotTree.FindNode(slotCategory, slotFullName) != null )
                    {
                        Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Slot '{0}' already defined in category '{1}'.", slotName, slotCategoryName));
                        continue;
                    }

                    // Get default value if specified
                    string  defaultValue = null;
                    XmlNode  xDefaultNode = xSlotNode.SelectSingleNode("Default");
                    if ( xDefaultNode != null )
                    {
                        defaultValue = xDefaultNode.InnerText;

                        if ( defaultValue.Length > 0 )
                        {
                            if ( defaultValue.Split('.').Length != 3 )
                                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Invalid default object name '{0}'.", defaultValue));

                            XmlNode xObjectNode = findObjectNode(xmlIndexDoc, defaultValue);
                            if ( xObjectNode == null )
                                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Default object not define for object '{0}'.", defaultValue));
                        }
                    }

                    // Slot data
                    data = getObjectData(xSlotNode);
                    data.Name = slotFullName;

                    slotTree.AddNode(slotCategory, slotFullName, data);
                }
            }
        }
        catch ( Exception e )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: create tree failed ('{0}').", e.Message));
            return null;
        }

        return  slotTree;
    }

    public LanverexObjectData GetSelectorData(string objectName, int categoryIndex, int itemIndex)
    {
        ObjectTableData data = getObjectTableData(objectName);
        if ( data == null )
            return null;

        if ( data.SelectorTree == null )
        {
            data.SelectorTree = createSelectorTree(data.XmlTemplateNode);
            if ( data.SelectorTree == null )
                return null;
        }

        return data.SelectorTree[categoryIndex, itemIndex];
    }

    public LanverexObjectData GetSlotData(string objectName, int categoryIndex, int slotIndex)
    {
        ObjectTableData data = getObjectTableData(objectName);
        if ( data == null )
            return null;

        if ( data.SlotTree == null )
        {
            data.SlotTree = createSlotTree(data.XmlTemplateNode);
            if ( data.SlotTree == null )
                return null;
        }

        return data.SlotTree[categoryIndex, slotIndex];
    }

    public int GetSlotCount(string objectName, int categoryIndex, bool bExcludeUnvisibleSlot)
    {
        int count = 0;
        int index = 0;
        while ( true )
        {
            LanverexObjectData data = GetSlotData(objectName, categoryIndex, index);
            if ( data == null )
                break;

            if ( bExcludeUnvisibleSlot )
            {
                XmlNode xNode = getSlotNode(objectName, data.Name);
                try
                {
                    XmlAttribute xAttr = xNode.Attributes["visible"];
                    if ( xAttr != null && xAttr.InnerText == "false" )
                    {
                        index++;
                        continue;
                    }
                }
                catch
                {}
            }

            count++;
            index++;
        }

        return count;
    }

    protected XmlNode getSlotNode(string objectName, string slotName)
    {
        string[]  names = slotName.Split('.');

        // xpath := 'descendant::SlotList/Category[@name='<catName>']/Slot[@name='<slot name>']'
        string sXPath = string.Format("descendant::SlotList/Category[@name='{0}']/Slot[@name='{1}']", names[0], names[1]);

        return  GetTemplateNode(objectName, sXPath);
    }

    public bool IsIOHandlingAlwaysEnabled(string sDeviceName)
    {
        XmlNode  objectProps = getPropertyListNode(sDeviceName);
        if ( objectProps == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning : Cannot find property list for the device '{0}'.", sDeviceName));
            return false;
        }

        // find iohandling properties
        XmlNode  xProp = objectProps.SelectSingleNode("Category[@name='iohandling']/Item[@name='iohandlingenabled']");
        if ( xProp == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning : No IO handling property found in device '{0}'.", sDeviceName));
            return false;
        }

        if ( !((XmlElement)xProp).HasAttribute("ro") )
            return false;

        return  xProp.Attributes["ro"].Value == "true";
    }

    public bool IsObjectDefined(string sFamily, string sCategory, string sObject, out bool bNoObjectFoundInCategory)
    {
        bNoObjectFoundInCategory = false;

        string  sFullObjectName = string.Format("{0}.{1}.{2}", sFamily, sCategory, sObject);

        ArrayList  objectsData = GetMultipleObjectsData(sFamily, sCategory);
        if ( objectsData == null || objectsData.Count == 0 )
        {
            bNoObjectFoundInCategory = true;
            return false;
        }

        foreach ( LanverexObjectData objectData in  objectsData )
        {
            if ( objectData.Name == sFullObjectName )
                return  true;
        }

        return  false;
    }

    public bool GetFirmwareList(string sDeviceName, out List<string> firmwareList)
    {
        firmwareList = null;

        XmlNode  objectProps = getPropertyListNode(sDeviceName);
        if ( objectProps == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning : Cannot find property list for the device '{0}'.", sDeviceName));
            return false;
        }

        // sXPath :=  'Item[@name = 'firmwareversion']/StringList[@lang = 'en']/StringItem'

        XmlNodeList  xStringNodeList = objectProps.SelectNodes("Category[@name='firmware']/Item[@name='firmwareversion']/StringList[@lang='en']/StringItem");
        if ( xStringNodeList == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info : Cannot find the firmware version list for the device '{0}'.", sDeviceName));
            return false;
        }

        foreach ( XmlNode  xStringNode in xStringNodeList )
        {
            try
            {
                String  sStringValue = xStringNode.Attributes["value"].Value;
                if ( firmwareList == null )
                    firmwareList = new List<string>();
                firmwareList.Add(sStringValue);
            }
            catch
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning : problem when collecting the firmware versions for the device '{0}'.", sDeviceName));
            }
        }

        return  true;
    }

    public bool IsPropertyReadOnly(string sObjectName, string sPropertyCategory, string sProperty)
    {
        XmlNode  objectProps = getPropertyListNode(sObjectName);
        if ( objectProps == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning : Cannot find property list for the object '{0}'.", sObjectName));
            return false;
        }
        
        // <propCategory>/<propName>

        // Find property :=  'Category[@name='<prop.cat>']/Item[@name='<prop.name>']'
        XmlNode  xProp = objectProps.SelectSingleNode(string.Format("Category[@name='{0}']/Item[@name='{1}']", sPropertyCategory, sProperty));
        if ( xProp == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning : Cannot find property '{0}' in object '{1}'.", sProperty, sObjectName));
            return false;
        }

        if ( !((XmlElement)xProp).HasAttribute("ro") )
            return false;

        return  xProp.Attributes["ro"].Value == "true";
    }

    public string GetDefaultPropertyValue(string sObjectName, string sPropertyCategory, string sProperty)
    {
        XmlNode  objectProps = getPropertyListNode(sObjectName);
        if ( objectProps == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning : Cannot find property list for the object '{0}'.", sObjectName));
            return null;
        }
        
        // <propCategory>/<propName>

        // Find property :=  'Category[@name='<prop.cat>']/Item[@name='<prop.name>']/Default'
        XmlNode  xProp = objectProps.SelectSingleNode(string.Format("Category[@name='{0}']/Item[@name='{1}']/Default", sPropertyCategory, sProperty));
        if ( xProp == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning : Cannot find default value for property '{0}' in object '{1}'.", sProperty, sObjectName));
            return null;
        }

        return xProp.InnerText;
    }

    public SlotColumnData GetSlotColumnData(string objectName, string slotCategoryName)
    {
        ObjectTableData objectData = getObjectTableData(objectName);
        if ( objectData == null )
            return null;

        // xpath := 'descendant::SlotList/Category[@name='<catName>']/Header'
        string  sXPath = string.Format("descendant::SlotList/Category[@name='{0}']/Header", slotCategoryName);

        XmlNode  xTemplateSlotHeader = objectData.XmlTemplateNode.SelectSingleNode(sXPath);
        if ( xTemplateSlotHeader == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Missing header node for '{0}'.", slotCategoryName));
            return null;
        }

        SlotColumnData  slotColumnData = new SlotColumnData();

        // sXPath := 'Column'
        foreach ( XmlNode xColumnNode in xTemplateSlotHeader.SelectNodes("Column") )
        {
            // get contents name
            string  sContents = null;

            if ( ((XmlElement)xColumnNode).HasAttribute("contents") )
            {
                sContents = xColumnNode.Attributes["contents"].Value;
            }
            else
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Missing contents attribute for '{0}'.", slotCategoryName));
                continue;
            }

            // sXPath := 'Text'
            XmlNode  xTextNode = xColumnNode.SelectSingleNode(string.Format("Text[@lang='{0}']", sLanguage));
            if ( xTextNode == null )
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: Missing <Text> node for '{0}' in the current language ('{1}').", slotCategoryName, sLanguage));

                // try default language
                xTextNode = xColumnNode.SelectSingleNode("Text");
                if ( xTextNode == null )
                {
                    Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: Missing <Text> node for '{0}' in the current language ('{1}').", slotCategoryName, sLanguage));
                    continue;
                }
            }

            slotColumnData.HeaderTexts.Add(xTextNode.InnerText);
            slotColumnData.Contents.Add(sContents);
        }

        return slotColumnData;
    }

    public bool IsFixedSlot(string objectName, string slotName)
    {
        ObjectTableData objectData = getObjectTableData(objectName);
        if ( objectData == null )
            return false;

        string[]  names = slotName.Split('.');

        // xpath := 'descendant::SlotList/Category[@name='<catName>']/Slot[@name='<slotName>']/ObjList'
        string  sXPath = string.Format("descendant::SlotList/Category[@name='{0}']/Slot[@name='{1}']/ObjList", names[0], names[1]);

        XmlNode xSlotList = objectData.XmlTemplateNode.SelectSingleNode(sXPath);
        if ( xSlotList == null )
            return  true;

        if ( xSlotList.SelectSingleNode("Obj") == null )
            return true;

        return  false;
    }

    public bool HasSlots(string objectName)
    {
        return GetSlotData(objectName, 0, 0) != null;
    }

    // sObjectName and sSlotName format := <family>.<category>.<name>
    public int GetNumberOfIOs(string objectName, string slotName)
    {
        ObjectTableData objectData = getObjectTableData(objectName);
        if ( objectData == null )
            return 0;

        XmlNodeList  xNodeList = null;

        if ( slotName == null )
        {
            xNodeList = objectData.XmlTemplateNode.SelectNodes("SlotList/Category/Slot");
        }
        else if ( slotName.IndexOf('.') < 0 )
        {
            string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot", slotName);
            xNodeList = objectData.XmlTemplateNode.SelectNodes(sXPath);
        }
        else
        {
            string[]  names = slotName.Split('.');

            string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot[@name='{1}']", names[0], names[1]);
            xNodeList = objectData.XmlTemplateNode.SelectNodes(sXPath);
        }

        int  ioCount = 0;
        foreach ( XmlNode xNode in xNodeList )
        {
            if ( !((XmlElement)xNode).HasAttribute("iosperslot") )
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: no iosperslot defined for '{0}'.", xNode.Attributes["name"].Value));
                continue;
            }

            string  ioName = xNode.Attributes["iosperslot"].Value;
            try
            {
                ioCount += Convert.ToInt32(ioName);
            }
            catch
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: no iosperslot defined for '{0}'.", xNode.Attributes["name"].Value));
            }
        }

        return ioCount;
    }

    public int GetNumberOfSlots(string objectName)
    {
        int slots = 1;

        ObjectTableData objectData = getObjectTableData(objectName);
        if ( objectData != null )
        {
            if ( objectData.XmlTemplateNode.Attributes["slots"] == null )
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: no number of slots defined for '{0}'.", objectName));
            }
            else
                slots = int.Parse(objectData.XmlTemplateNode.Attributes["slots"].Value);
        }

        return slots;
    }

    public int GetNumberOfIOslotsAvailableInObject (string sObjectName)
    {
        string[] slotNames = this.GetSlotNames (sObjectName, "onboardslots");

        int  n = 0;
        if ( slotNames == null || slotNames.Length == 0 )
        {
            slotNames = this.GetSlotNames (sObjectName, "slots");

            if (slotNames == null || slotNames.Length == 0)
            {
                return  ( 0 );
            }
        }
        foreach ( string sslotName in slotNames )
        {
            if ( sslotName != null && sslotName.StartsWith ("slot") )
            {
                n++;
            }
        }
        return n;
    }

    public bool HasExpansionSlot(string sObjectName)
    {
        string[] slotNames = this.GetSlotNames(sObjectName, "onboardslots");
        if ( slotNames == null || slotNames.Length == 0 )
        {
            slotNames = this.GetSlotNames(sObjectName, "slots");

            if ( slotNames == null || slotNames.Length == 0 )
            {
                return false;
            }
        }
        foreach ( string sslotName in slotNames )
        {
            if ( sslotName != null && sslotName.StartsWith("expansion") )
            {
                return true;
            }
        }
        return false;
    }

    private string[] GetSlotNames(string sObjectName, string sSlotCategory)
    {
        ObjectTableData objectData = getObjectTableData(sObjectName);

        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: object data not found for '{0}'.", sObjectName));
            return null;
        }
        string  sSlotNamesXPath = string.Format("SlotList/Category[@name='{0}']/Slot", sSlotCategory);

        XmlNodeList  xSlotListNode = objectData.XmlTemplateNode.SelectNodes(sSlotNamesXPath);
        if ( (xSlotListNode.Count == 0) )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: can not find slots in category '{0}' in object '{1}'.", sSlotCategory, sObjectName));
            return null;
        }

        string[] ssRetVal = new string[xSlotListNode.Count];
        int  n = 0;
        foreach ( XmlNode xNode in xSlotListNode )
        {
            if ( xNode.Attributes["name"]!=null )
                ssRetVal[n] = xNode.Attributes["name"].Value;
            else
                ssRetVal[n] = string.Empty;
            n++;
        }

        return  ssRetVal;
    }

    public string[] GetObjectsAllowedInSlot(string sDeviceName, string sSlotCategoryName, string sSlotName)
    {
        XmlNode  xSlotNode = this.getSlotNode(sDeviceName, string.Format("{0}.{1}", sSlotCategoryName, sSlotName));
        if ( xSlotNode == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: '{0}.{1}' slot template for device '{2}' not found.", sSlotCategoryName, sSlotName, sDeviceName));
            return null;
        }

        string  sXPath = "ObjList/Obj";
        XmlNodeList  xObjectList = xSlotNode.SelectNodes(sXPath);
        if ( xObjectList == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceVerbose, string.Format("Verbose: object list not found for slot '{0}.{1}' in device '{2}'.", sSlotCategoryName, sSlotName, sDeviceName));
            return null;
        }

        List<string>  fullObjectNamesList = new List<string>();
        bool hasExceptionNodes = false;
        List<XmlNode> exceptionList = new List<XmlNode>();
        foreach ( XmlNode xObjList in xObjectList )
        {
            // if ok attribute and equal to no: an exception to the general allow rules
            XmlAttribute ok = xObjList.Attributes["ok"];
            if ((ok != null) && (ok.InnerText == "no"))
            {
                // save node for later processing 
                exceptionList.Add(xObjList);
                hasExceptionNodes = true;
            }
            else
            {
                string objectName = xObjList.InnerText;
                if ( !string.IsNullOrEmpty(objectName) )
                {
                    string[] names = objectName.Split('.');
                    if ( names.Length == 3 )
                    {
                        fullObjectNamesList.Add(objectName);
                    }
                    else if ( names.Length == 2 )
                    {
                        // get all object in this category
                        ArrayList objectsList = GetMultipleObjectsData(names[0], names[1]);
                        foreach ( LanverexObjectData objectData in objectsList )
                        {
                            fullObjectNamesList.Add(objectData.Name);
                        }
                    }
                }
            }
        }

        // all object names gathered, are there exception nodes?
        if ( !hasExceptionNodes )
        {
            // no, return the list 
            return fullObjectNamesList.ToArray();
        } 
        else
        {
            // handle the exception prefixes

            // holds all full object names to be removed
            List<string> removeFullObjectNamesList = new List<string>();
            foreach ( XmlNode xObjList in exceptionList )
            {
                // examine the '*' (ellipsis)
                string objectName = xObjList.InnerText;
                int ellipsisPos = objectName.IndexOf('*');
                if (ellipsisPos > 0)
                    objectName = objectName.Remove(ellipsisPos);

                foreach (string fullObjectName in fullObjectNamesList)
                {
                    if (fullObjectName.StartsWith(objectName))
                    {
                        // prepare to remove it
                        removeFullObjectNamesList.Add(fullObjectName);
                    }
                }
            }

            foreach (string fullObjectName in removeFullObjectNamesList)
            {
                fullObjectNamesList.Remove(fullObjectName);
            }
            return fullObjectNamesList.ToArray();
        }
    }

    public bool IsAllowedInSlot(string objectName, string slotName, string sSlotFullPath,
                                string objectNameToInsert, XmlElement xDevice, XmlElement xObjectToInsert)
    {
        if (slotName == "this.this")
            return false;

        // check fixed slot
        if ( IsFixedSlot(objectName, slotName) )
            return false;

        this.GetNumberOfSlots(objectNameToInsert);

        ObjectTableData objectData = getObjectTableData(objectName);
        if ( objectData == null )
            return false;

        string[] slotNames = slotName.Split('.');
        if ( slotNames.Length != 2 )
            return false;

        string[]  names = objectNameToInsert.Split('.');
        if ( names.Length != 3 )
            return false;

        try
        {
            // get slot node
            // xpath := 'descendant::SlotList/Category[@name='<category>']/Slot[@name='<slot name>']/ObjList'
            XmlNode xSlotNode = null;
            string  sXPath = string.Format("descendant::SlotList/Category[@name='{0}']/Slot[@name='{1}']/ObjList", slotNames[0], slotNames[1]);
            xSlotNode = objectData.XmlTemplateNode.SelectSingleNode(sXPath);
            if ( xSlotNode == null )
                return false;

            // get allowed and not allowed specification
            bool bIsInAllowedList = false;
            foreach ( XmlNode xNode in xSlotNode.SelectNodes("Obj") )
            {
                bool  bAllowed = true;
                if ( ((XmlElement)xNode).HasAttribute("ok") )
                {
                    if ( xNode.Attributes["ok"].Value == "no" )
                        bAllowed = false;
                }

                string  objectFullName = xNode.InnerText;
                if ( objectFullName == objectNameToInsert )
                {
                    // compare object full name
                    if ( !bAllowed )
                        return false;
                    bIsInAllowedList = true;
                }

                string[] splittedObjectName = objectFullName.Split('.');

                // complete category ?
                if ( splittedObjectName.Length == 2 )
                {
                    // compare value match with 'Family.Category'
                    if ( names[0] == splittedObjectName[0] && names[1] == splittedObjectName[1] )
                    {
                        if ( !bAllowed )
                            return false;
                        bIsInAllowedList = true;
                    }
                }
                else if ( splittedObjectName.Length == 3 )
                {
                    // allow all object starting with the same name
                    if ( splittedObjectName[2].EndsWith("*") )
                    {
                        if ( names[0] == splittedObjectName[0] && names[1] == splittedObjectName[1] )
                        {
                            // compare object name
                            string  templateObjectName = splittedObjectName[2].TrimEnd(new char[] { '*' });
                            string  objectName2             = names[2].Length < templateObjectName.Length ? names[2] : names[2].Substring(0, templateObjectName.Length);
                            if ( templateObjectName == objectName2 )
                            {
                                if ( !bAllowed )
                                    return false;
                                bIsInAllowedList = true;
                            }
                        }
                    }
                }
            }

            // invalidate object wich cannot be inserted
            //      in this slot
            if ( !bIsInAllowedList )
                return  false;

            // object have visibility limitation?
            return ScriptObjectInsertion(GetNameAttribute(xDevice), objectNameToInsert, sSlotFullPath, xDevice, xObjectToInsert);
        }
        catch
        {}

        return  false;
    }

    public XmlNode MergePropertiesAndData(string objectName, XmlNode dataPropNode)
    {

        return MergePropertiesAndData(objectName, dataPropNode, true);
    }

    public XmlNode MergePropertiesAndData(string objectName, XmlNode dataPropNode, bool bObjectProperties)
    {
        string xPath = null;
        XmlNode  templatePropNode;
        if ( bObjectProperties)
            templatePropNode = getPropertyListNode(objectName);
        else
            templatePropNode = getLabelPropertyListNode(objectName);

        if ( templatePropNode == null )
            return null;

        // crate default data property list
        XmlNode  xDataPropNode = templatePropNode.Clone();
        PropTool.RemoveForeignNodes(xDataPropNode, sLanguage);

        // get all category
        foreach ( XmlNode xTemplateCatNode in xDataPropNode.SelectNodes("Category") )
        {
            string  catName = null;
            if ( ((XmlElement)xTemplateCatNode).HasAttribute("name") )
            {
                catName = xTemplateCatNode.Attributes["name"].Value;
            }
            else
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Missing category name for '{0}'.", objectName));
                continue;
            }

            // Get all item
            foreach ( XmlNode  xTemplateItem in  xTemplateCatNode.SelectNodes("Item") )
            {
                string  itemName = GetNameAttribute(xTemplateItem);
                if ( itemName == null )
                {
                    Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Missing item name for '{0}'.", objectName));
                    continue;
                }

                // get item content
                // xPath := '<catName>/<itemName>'
                XmlNode  xItemValue = xTemplateItem.SelectSingleNode("Default");
                if ( xItemValue == null )
                {
                    xItemValue = templatePropNode.OwnerDocument.CreateElement("Default");
                    xItemValue.InnerText = "";
                    xTemplateItem.AppendChild(xItemValue);
                }

                if ( xTemplateItem.SelectSingleNode("Value") != null )
                {
                    Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: unexpected <Value> node in '{0}'.", objectName));
                }


                // merge default value and file value
                string  value = "";
                XmlNode  xNode = null;
                if (dataPropNode != null)
                {
                    xPath = string.Format("Category[@name='{0}']/Item[@name='{1}']", catName, itemName);
                    xNode = dataPropNode.SelectSingleNode(xPath);
                }
                if ( xNode == null )
                {
                   // not exist, take the template value
                   if ( xItemValue != null )
                        value = xItemValue.InnerText;
                }
                else
                {
                    // take value from the file
                    value = xNode.InnerText;
                }

                // add templateXmlNode <Value>
                XmlElement  xValueNode = templatePropNode.OwnerDocument.CreateElement("Value");
                xValueNode.InnerText = value;
                if ( xItemValue.Attributes["xml:space"] != null )
                    xValueNode.Attributes.Append(templatePropNode.OwnerDocument.CreateAttribute("xml:space")).Value = xItemValue.Attributes["xml:space"].Value;
                xTemplateItem.AppendChild(xValueNode);
            }
        }

        // append all dataProps nodes are not in the object properties list
        if ( dataPropNode == null )
            return xDataPropNode;

        foreach ( XmlNode  xDataCatNode in dataPropNode.SelectNodes("Category") )
        {
            // get cat name
            string  catName = null;
            if ( ((XmlElement)xDataCatNode).HasAttribute("name") )
            {
                catName = xDataCatNode.Attributes["name"].Value;
            }
            else
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Missing category name in '{0}'.", objectName));
                continue;
            }

            // find this category in the templateXmlNode
            // xPath := 'Category[@name='<catName>']'
            xPath = string.Format("Category[@name='{0}']", catName);
            XmlNode  xTemplateCatNode = xDataPropNode.SelectSingleNode(xPath);
            if ( xTemplateCatNode == null )
            {
                // not found, add new category
                XmlElement  general = templatePropNode.OwnerDocument.CreateElement("Category");
                general.SetAttribute("name", catName);
                general.SetAttribute("ro", "true");
                xDataPropNode.AppendChild(general);

                xTemplateCatNode = general;

                general = templatePropNode.OwnerDocument.CreateElement("Desc");
                general.InnerText = catName;
                xTemplateCatNode.AppendChild(general);

                general = templatePropNode.OwnerDocument.CreateElement("Info");
                general.InnerText = "<not in template file>";
                xTemplateCatNode.AppendChild(general);
            }

            // get all item
            foreach ( XmlNode  xDataItemNode in xDataCatNode.SelectNodes("Item") )
            {
                // get item name
                string  itemName = null;
                if ( ((XmlElement)xDataItemNode).HasAttribute("name") )
                {
                    itemName = xDataItemNode.Attributes["name"].Value;
                }
                else
                {
                    Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Missing item name in '{0}'.", objectName));
                    continue;
                }

                // check item exist
                // sXPath := 'Category[@name='<catName>']/Item[@name='<itemName>']'
                xPath = string.Format("Category[@name='{0}']/Item[@name='{1}']", catName, itemName);
                if ( templatePropNode.SelectSingleNode(xPath) == null )
                {
                    // not found, insert this item
                    XmlElement  pCategory = templatePropNode.OwnerDocument.CreateElement("Item");
                    pCategory.SetAttribute("name", itemName);
                    pCategory.SetAttribute("type", "text");
                    pCategory.SetAttribute("ro", "true");
                    xTemplateCatNode.AppendChild(pCategory);

                    // add <desc>
                    XmlElement  general = templatePropNode.OwnerDocument.CreateElement("Desc");
                    general.InnerText = itemName;
                    pCategory.AppendChild(general);

                    // add <info>
                    general = templatePropNode.OwnerDocument.CreateElement("Info");
                    general.InnerText = "<not in template file>";
                    pCategory.AppendChild(general);

                    // add <default>
                    general = templatePropNode.OwnerDocument.CreateElement("Default");
                    general.InnerText = xDataItemNode.InnerText;
                    pCategory.AppendChild(general);

                    // add <value>
                    general = templatePropNode.OwnerDocument.CreateElement("Value");
                    general.InnerText = xDataItemNode.InnerText;
                    pCategory.AppendChild(general);
                }
            }
        }

        return xDataPropNode;
    }

    public XmlNode SplitPropertiesAndData(XmlDocument xmlDoc, string objectName, XmlNode fullPropNode)
    {
        XmlNode  propNode = xmlDoc.CreateElement("PropertyList");

        // get all property category
        // sXPath := 'Category'
        XmlNodeList  xNodeList = fullPropNode.SelectNodes("Category");
        if ( xNodeList == null )
            return null;

        // split the data node from template property node
        foreach ( XmlNode  xSrcChildNode in xNodeList )
        {
            // add <category>

            // check category node
            if ( string.IsNullOrEmpty(GetNameAttribute(xSrcChildNode)) )
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Missing category name attribute in '{0}'.", objectName));
                continue;
            }

            XmlElement xCategory = xmlDoc.CreateElement("Category");

            foreach ( XmlAttribute attribute in xSrcChildNode.Attributes )
            {
                xCategory.SetAttribute(attribute.Name, attribute.Value);
            }

            propNode.AppendChild(xCategory);

            XmlNode  xParentCategoryNode = xCategory;

            // get all property item
            foreach ( XmlNode  xPropItemNode in xSrcChildNode.SelectNodes("Item") )
            {
                // add <item>

                // check item name
                string  itemName = GetNameAttribute(xPropItemNode);
                if ( itemName == null )
                {
                    Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Missing name attribute in '{0}'.", objectName));
                    continue;
                }

                // get property value
                string  itemValue = "";

                XmlNode  xNode = xPropItemNode.SelectSingleNode("Value");
                if ( xNode == null )
                {
                    xNode = xPropItemNode.SelectSingleNode("Default");
                }

                if ( xNode != null )
                {
                    itemValue = xNode.InnerText;
                }

                // create new node
                XmlElement  xItemNode = xmlDoc.CreateElement("Item");
                xItemNode.SetAttribute("name", itemName);
                xItemNode.InnerText = itemValue;

                if ( xPropItemNode.Attributes.Count > 0 )
                {
                    XmlAttribute  xAttr = xPropItemNode.Attributes["section"];
                    if ( xAttr != null )
                        xItemNode.SetAttribute("section", xAttr.Value);
                }
                if ( xPropItemNode.Attributes.Count > 0 )
                {
                    XmlAttribute  xAttr = xPropItemNode.Attributes["section1"];
                    if ( xAttr != null )
                        xItemNode.SetAttribute("section1", xAttr.Value);
                }
                if ( xPropItemNode.Attributes.Count > 0 )
                {
                    XmlAttribute  xAttr = xPropItemNode.Attributes["section2"];
                    if ( xAttr != null )
                        xItemNode.SetAttribute("section2", xAttr.Value);
                }
                if ( xPropItemNode.Attributes.Count > 0 )
                {
                    XmlAttribute  xAttr = xPropItemNode.Attributes["section3"];
                    if ( xAttr != null )
                        xItemNode.SetAttribute("section3", xAttr.Value);
                }
                if ( xPropItemNode.Attributes.Count > 0 )
                {
                    XmlAttribute  xAttr = xPropItemNode.Attributes["attrib"];
                    if ( xAttr != null )
                        xItemNode.SetAttribute("attrib", xAttr.Value);
                }
                if ( xPropItemNode.Attributes.Count > 0 )
                {
                    XmlAttribute  xAttr = xPropItemNode.Attributes["minfwver"];
                    if ( xAttr != null )
                        xItemNode.SetAttribute("minfwver", xAttr.Value);
                }
                if ( xPropItemNode.Attributes.Count > 0 )
                {
                    XmlAttribute  xAttr = xPropItemNode.Attributes["maxfwver"];
                    if ( xAttr != null )
                        xItemNode.SetAttribute("maxfwver", xAttr.Value);
                }
                if ( xNode!=null && xNode.Attributes.Count > 0 )
                {
                    XmlAttribute  xAttr = xNode.Attributes["xml:space"];
                    if ( xAttr != null )
                        xItemNode.SetAttribute("xml:space", xAttr.Value);
                }
                xParentCategoryNode.AppendChild(xItemNode);
            }
        }

        return propNode;
    }

    private bool ScriptObjectInsertion(string sObjectName, string sObjectNameToInsert, string sSlotFullPath,
                                       XmlElement xDevice, XmlElement xObjectToInsert)
    {
        if ( scriptManager == null )
            scriptManager = new ObjectScriptManager();

        if ( !scriptManager.ReadyToRun || scriptManager.ObjectName != sObjectName )
        {
            scriptManager.ObjectName = sObjectName;
            scriptManager.SetScripts(GetInsertionScriptSource(sObjectName), GetValidationScriptSource(sObjectName),
                                     GetXmlToIniConversionScriptSource(sObjectName), GetIniToXmlConversionScriptSource(sObjectName));
        }

        // Check for objects with visibility limitation
        return scriptManager.IsAllowedInSlot(sObjectNameToInsert, sSlotFullPath, xDevice, xObjectToInsert);
    }

    public MessageList ScriptValidateDevice(XmlElement xDevice)
    {
        if ( scriptManager == null )
            scriptManager = new ObjectScriptManager();

        string sObjectName;
        if (xDevice.HasAttribute("name"))
             sObjectName = xDevice.Attributes["name"].Value;
        else
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, "Error: Missing device name attribute for script validation.");
            return null;
        }

        if ( !scriptManager.ReadyToRun || scriptManager.ObjectName != sObjectName )
        {
            scriptManager.ObjectName = sObjectName;
            scriptManager.SetScripts(GetInsertionScriptSource(sObjectName), GetValidationScriptSource(sObjectName),
                                     GetXmlToIniConversionScriptSource(sObjectName), GetIniToXmlConversionScriptSource(sObjectName));
        }

        MessageList messages = scriptManager.RunValidation(xDevice);
        if ( messages == null )
            return null;

        // corecy message conext/location
        foreach ( MessageData message in messages.Messages )
        {
            // get Device/Slot/Item full name
            string  errorLocation = null;
            if ( message.Tag is List<string> )
            {
                if ( ((List<string>)message.Tag).Count == 2 )
                    errorLocation = ((List<string>)message.Tag)[0];
                else
                    Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Message ID '{0}' has not a valid tag (list of string).", message.MessageID.ToString()));
            }
            else if ( message.Tag is string )
            {
                errorLocation = message.Tag as string;
            }
            else
            {
                Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Message ID '{0}' has not a valid tag.", message.MessageID.ToString()));
            }

            if ( errorLocation == null )
                Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Message ID '{0}' has no location.", message.MessageID.ToString()));
            else
            {
                // split Device/Slot/Item
                string[]  path = errorLocation.Split('.');
                int  pathCount = path.Length;

                // check if is slot
                bool  inSlot = pathCount != 2 ? true:false;

                XmlNode  xSlotDesc;

                if ( inSlot )
                {
                    if ( pathCount % 2 != 0 )
                        continue;

                    // find slot properties
                    // find the controller object
                    string  sSlotFullPath=string.Empty;
                    for ( int index=0; index < pathCount-2; index++ )
                    {
                        sSlotFullPath += path[index] + ".";
                    }
                    sSlotFullPath = sSlotFullPath.Remove(sSlotFullPath.Length - 1);

                    DevTool.xDeviceRoot = xDevice;
                    XmlNode  xSlotObject = DevTool.GetSlotObject(sSlotFullPath);
                    if ( xSlotObject == null )
                        continue;
                    string  sSlotObjectName = DevTool.GetObjectNameFromSlot(xSlotObject);
                    if ( string.IsNullOrEmpty(sSlotObjectName) )
                        continue;

                    // slot node
                    xSlotDesc = GetTemplateNode(sSlotObjectName, string.Format("SlotList/Category[@name='{0}']/Slot[@name='{1}']/Desc[@lang='{2}']", path[pathCount-2], path[pathCount-1], this.Language));
                }
                else
                {
                    xSlotDesc = GetTemplateNode(sObjectName, string.Format("SlotList/Category[@name='{0}']/Slot[@name='{1}']/Desc[@lang='{2}']", path[0], path[1], this.Language));
                }

                if ( xSlotDesc != null )
                {
                    string  slotID = xSlotDesc.InnerText;

                    if ( !string.IsNullOrEmpty(slotID) )
                    {
                        {
                            // take property name as key
                            string  objID = message.Item;

                            // find property name in device
                            XmlNode  xProp = GetTemplateNode(message.Item, string.Format("Desc[@lang='{0}']", Language));
                            if ( xProp != null )
                            {
                                // get property name
                                string objID2 = xProp.InnerText;

                                // get property name until ','
                                if ( !string.IsNullOrEmpty(objID2) )
                                {
                                    int idx = objID2.IndexOf(',');
                                    if ( idx > 0 )
                                        objID2 = objID2.Substring(0, idx);

                                    // make slotID
                                    if ( inSlot )
                                    {
                                        // Modify slot id from by baseaddress
                                        XmlAttribute  xBaseAddress = ElveRo.PG5.XMLTools.DevTool.GetSlotObject(errorLocation).Attributes["baseaddress"];
                                        if ( xBaseAddress != null )
                                        {
                                            int iBaseaddress = 0;
                                            int.TryParse(xBaseAddress.Value, out iBaseaddress);

                                            // get last digit from slotID
                                            MatchCollection  matches = Regex.Matches(slotID, @"\D*(\d+)\D*$");
                                            if ( matches.Count > 0 )
                                            {
                                                // modify the last digit from slot id
                                                slotID = slotID.Substring(0, matches[0].Groups[1].Index) +
                                                         (iBaseaddress / 16).ToString() +
                                                         slotID.Substring(matches[0].Groups[1].Index+matches[0].Groups[1].Length);
                                            }
                                        }
                                    }
                                    message.Item = slotID + " : " + objID2;

                                    // make error document location
                                    string errLocation = GetObjectMessage(sObjectName, objID, message.MessageIDString);
                                    if ( !string.IsNullOrEmpty(message.Description) )
                                    {
                                        errLocation += ": " + message.Description;
                                    }
                                    message.Description = errLocation;

                                    message.Context = MessageContext.ItemContext;
                                }
                            }
                        }
                    }
                }
            }
        }

        return messages;
    }

    public bool ScriptXmlToIniConversion(XmlElement  xDevice, IniStructure iniConfig)
    {
        if ( scriptManager == null )
            scriptManager = new ObjectScriptManager();

        string sObjectName;
        if (xDevice.HasAttribute("name"))
            sObjectName = xDevice.Attributes["name"].Value;
        else
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, "Error: Missing device name attribute for script validation.");
            return false;
        }

        if ( !scriptManager.ReadyToRun || scriptManager.ObjectName != sObjectName )
        {
            scriptManager.ObjectName = sObjectName;
            scriptManager.SetScripts(GetInsertionScriptSource(sObjectName), GetValidationScriptSource(sObjectName),
                                     GetXmlToIniConversionScriptSource(sObjectName), GetIniToXmlConversionScriptSource(sObjectName));
        }

        return scriptManager.RunXmlToIniConvertion(xDevice, iniConfig);
    }

    public bool ScriptIniToXmlConversion(IniStructure iniConfig, IniStructure pcdConfig, XmlElement  xDevice)
    {
        if ( scriptManager == null )
            scriptManager = new ObjectScriptManager();

        string sObjectName;
        if (xDevice.HasAttribute("name"))
            sObjectName = xDevice.Attributes["name"].Value;
        else
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, "Error: Missing device name attribute for script validation.");
            return false;
        }

        if ( !scriptManager.ReadyToRun || scriptManager.ObjectName != sObjectName )
        {
            scriptManager.ObjectName = sObjectName;
            scriptManager.SetScripts(GetInsertionScriptSource(sObjectName), GetValidationScriptSource(sObjectName),
                                     GetXmlToIniConversionScriptSource(sObjectName), GetIniToXmlConversionScriptSource(sObjectName));
        }

        return scriptManager.RunIniToXmlConvertion(iniConfig, pcdConfig, xDevice, this);
    }

    public string GetInsertionScriptSource(string sObjectName)
    {
        ObjectTableData objectData = this.getObjectTableData(sObjectName);

        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Object '{0}' not found in data table.", sObjectName));
            return string.Empty;
        }

        XmlNode  xNode = objectData.XmlTemplateNode.SelectSingleNode("ObjectInsertionScript");
        if ( xNode == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: Insertion script not found for '{0}'.", sObjectName));
            return string.Empty;
        }

        return xNode.InnerText.Trim();
    }

    public string GetValidationScriptSource(string sObjectName)
    {
        ObjectTableData objectData = this.getObjectTableData(sObjectName);

        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Object '{0}' not found in data table.", sObjectName));
            return string.Empty;
        }

        XmlNodeList sourceNodeList = objectData.XmlTemplateNode.SelectNodes("ObjectValidationScript");
        string sourceCode = SourceCodeVersionManagment(sourceNodeList);

        if ( string.IsNullOrEmpty(sourceCode) )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: Validation script not found for '{0}'.", sObjectName));
            return string.Empty;
        }

        return sourceCode;
    }

    public static string SourceCodeVersionManagment(XmlNodeList sourceNodeList)
    {
        bool equalOne = false;
        int count = 0;
        StringBuilder strBuilder = new StringBuilder();
        foreach ( XmlNode scriptNode in sourceNodeList )
        {
            if (scriptNode.FirstChild != null && scriptNode.FirstChild.Value.Length != 0)
            {
                equalOne = true;
                XmlAttribute attributeMin = scriptNode.Attributes["minfwver"];
                XmlAttribute attributeMax = scriptNode.Attributes["maxfwver"];
                int attribCnt = 0;
                VersionEx scrMin = new VersionEx();
                VersionEx scrMax = VersionEx.MaxVersion;
                if ( attributeMin != null )
                {
                    scrMin = VersionEx.Parse(attributeMin.Value, '.');
                    attribCnt = attribCnt + 1;
                }

                if ( attributeMax != null )
                {
                    scrMax = VersionEx.Parse(attributeMax.Value, '.');
                    attribCnt = attribCnt + 2;
                }

                switch ( attribCnt )
                {
                case 0:
                    strBuilder.AppendFormat("\r\n#line 1 \"Template File -> Object Validation Script index={0}\"\r\n", count);
                    strBuilder.Append(scriptNode.FirstChild.Value);
                    break;
                case 1:
                    strBuilder.AppendFormat("\r\nif ( new ElveRo.PG5.VersionEx({0}) <= firmwareVersion ) {{\r\n", scrMin.ToString(','));
                    strBuilder.AppendFormat("\r\n#line 1 \"Template File -> Object Validation Script index={0} minfwver={1}\"\r\n", count, scrMin);
                    strBuilder.Append(scriptNode.FirstChild.Value);
                    strBuilder.AppendFormat("}}\r\n");
                    break;

                case 2:
                    strBuilder.AppendFormat("\r\nif ( firmwareVersion < new ElveRo.PG5.VersionEx({0}) ) {{\r\n", scrMax.ToString(','));
                    strBuilder.AppendFormat("\r\n#line 1 \"Template File -> Object Validation Script index={0} maxfwver={1}\"\r\n", count, scrMax);
                    strBuilder.Append(scriptNode.FirstChild.Value);
                    strBuilder.AppendFormat("}}\r\n");
                    break;
                case 3:
                    strBuilder.AppendFormat("\r\nif ( (new ElveRo.PG5.VersionEx({0}) <= firmwareVersion) && (firmwareVersion < new ElveRo.PG5.VersionEx({1})) ) {{\r\n", scrMin.ToString(','), scrMax.ToString(','));
                    strBuilder.AppendFormat("\r\n#line 1 \"Template File -> Object Validation Script index={0} minfwver={1} maxfwver={2}\"\r\n", count, scrMin, scrMax);
                    strBuilder.Append(scriptNode.FirstChild.Value);
                    strBuilder.AppendFormat("}}\r\n");
                    break;
                }
                count++;
            }
        }

        if ( equalOne )
        {
            return strBuilder.ToString();
        }

        return  string.Empty;
    }

    public string GetXmlToIniConversionScriptSource(string sObjectName)
    {
        ObjectTableData objectData = this.getObjectTableData(sObjectName);

        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Object '{0}' not found in data table.", sObjectName));
            return string.Empty;
        }

        XmlNode  xNode = objectData.XmlTemplateNode.SelectSingleNode("XmlToIniConversionScript");
        if ( xNode == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: Xml to Ini conversion script not found for '{0}'.", sObjectName));
            return string.Empty;
        }

        return  xNode.InnerText.Trim();
    }

    public string GetIniToXmlConversionScriptSource(string sObjectName)
    {
        ObjectTableData objectData = this.getObjectTableData(sObjectName);

        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Object '{0}' not found in data table.", sObjectName));
            return string.Empty;
        }

        XmlNode xNode = objectData.XmlTemplateNode.SelectSingleNode("IniToXmlConversionScript");
        if ( xNode == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: Ini to Xml conversion script not found for '{0}'.", sObjectName));
            return string.Empty;
        }

        return xNode.InnerText.Trim();
    }

    public bool SupportIOHandling(string sObjectName)
    {
        ObjectTableData objectData = this.getObjectTableData(sObjectName);

        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Object '{0}' not found in data table.", sObjectName));
            return false;
        }

        XmlAttribute xAttr = objectData.XmlTemplateNode.Attributes["iohandling"];

        if ( xAttr == null )
            return false;
        
        return xAttr.Value == "true";
    }

    public string GetIOHandlingToDBxScriptSource(string sObjectName)
    {
        ObjectTableData objectData = this.getObjectTableData(sObjectName);

        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Object '{0}' not found in data table.", sObjectName));
            return string.Empty;
        }

        XmlNode xNode = objectData.XmlTemplateNode.SelectSingleNode("IOHandlingToDBx");

        if ( xNode == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: IO handling to DBx conversion script not found for '{0}'.", sObjectName));
            return string.Empty;
        }

        return xNode.InnerText.Trim();
    }

    public XmlNodeList GetXmlIOHandlingToDBxScriptSource(string sObjectName)
    {
        ObjectTableData objectData = this.getObjectTableData(sObjectName);

        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Object '{0}' not found in data table.", sObjectName));
            return null;
        }

        XmlNodeList xNodeList = objectData.XmlTemplateNode.SelectNodes("IOHandlingToDBx");

        if ( xNodeList.Count == 0 )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: IO handling to DBx conversion script not found for '{0}'.", sObjectName));
        }

        return xNodeList;
    }

    public string GetIOHandlingFromDBxScriptSource(string sObjectName)
    {
        ObjectTableData objectData = this.getObjectTableData(sObjectName);

        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Object '{0}' not found in data table.", sObjectName));
            return string.Empty;
        }

        XmlNode xNode = objectData.XmlTemplateNode.SelectSingleNode("IOHandlingFromDBx");
 
        if ( xNode == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: IO handling from DBx conversion script not found for '{0}'.", sObjectName));
            return string.Empty;
        }

        return xNode.InnerText.Trim();
    }

    public string GetObjectMessage(string sDeviceName, string sObjectName, string sMsgID)
    {
        if ( sMsgID == "OK_0000" )
            return string.Empty;

        // get messages
        XmlNode  xMsgsNode = getMessagesNode(sDeviceName);
        if ( xMsgsNode == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Messages not found for '{0}'.", sDeviceName));
            return string.Format("{0} on {1}", sMsgID,sObjectName);
        }

        string sXPath = string.Format("Msg[@name='{0}']/Text[@lang='{1}']", sMsgID, sLanguage);
        XmlNode  xMsgNode = xMsgsNode.SelectSingleNode(sXPath);
        if ( xMsgNode == null || string.IsNullOrEmpty(xMsgNode.InnerText) )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceWarning, string.Format("Warning: Message not found for '{0}' on '{1}'.", sMsgID, sDeviceName));
            return  string.Format("{0} on {1}", sMsgID,sObjectName);
        }

        return xMsgNode.InnerText;
    }

    public bool IsOnboardOrCommunicationObject(string sObjectName)
    {
        string[] names = sObjectName.Split(new char[]{'.'}, 3);
        if ( names.Length != 3 || string.IsNullOrEmpty(names[1]))
            return false;

        if ( names[1] == "onboard" || names[1] == "commsmodule" )
            return true;

        return false;
    }

    public void SetLanverexObjectDataNodeVersions(string sObjectName, XmlElement xRootElement)
    {
        ObjectTableData objectData = this.getObjectTableData(sObjectName);

        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceError, string.Format("Error: Object info not found for '{0}'.", sObjectName));
            return;
        }

        // root element of a 'LanverexObjectData' document
        if ( xRootElement.Name != "LanverexObjectData" )
        {
            Trace.WriteLineIf(LanverexObjectManager.ObjectManagerSwitch.TraceError, "Error : Root element is not 'LanverexObjectData'.");
            return;
        }

        // remove all attributes
        if ( xRootElement.HasAttributes )
            xRootElement.RemoveAllAttributes();

        // reset structure attributes
        xRootElement.SetAttribute("VersionStruct", objectData.sTemplateVersionStructure);
        xRootElement.SetAttribute("VersionContent", objectData.sTemplateVersionContent);
    }

    //
    // Lanverex object node creation
    //

    public XmlNode CreateObjectNode(string objectName, XmlNode rootNode)
    {
        // remove old node
        XmlNode  xObjectNode = rootNode.SelectSingleNode("Object");
        if ( xObjectNode != null )
            rootNode.RemoveChild(xObjectNode);

        // create and add object node
        XmlElement  newObjectNode = rootNode.OwnerDocument.CreateElement("Object");
        newObjectNode.SetAttribute("name", objectName);

        rootNode.AppendChild(newObjectNode);

        // device object create all node
        if ( rootNode.ParentNode.ParentNode == null )
        {
            // it is a device object
            CreateSlotListNode(objectName, newObjectNode);
        }
        else
        {
            // it is a controller, onboard or ioobject
            CreatePropertyListNode(objectName, newObjectNode);
            CreateSlotListNode(objectName, newObjectNode);
        }

        return newObjectNode;
    }

    public XmlNode CreatePropertyListNode(string objectName, XmlNode objectNode)
    {
        // remove old node
        XmlNode  xNode = objectNode.SelectSingleNode("PropertyList");
        if ( xNode != null )
            objectNode.RemoveChild(xNode);

        // get template data
        if ( getPropertyListNode(objectName) == null )
            return null;

        // crate default data property list
        XmlNode  propNode = objectNode.OwnerDocument.CreateElement("PropertyList");
        XmlNode  fullPropNode = MergePropertiesAndData(objectName, propNode);
        if ( fullPropNode == null )
        {
            Trace.WriteLineIf(LanverexObjectManager.ObjectManagerSwitch.TraceError, string.Format("Error: Create default properties failed for '{0}'.", objectName));
            return null;
        }

        propNode = SplitPropertiesAndData(objectNode.OwnerDocument, objectName, fullPropNode);
        objectNode.AppendChild(propNode);

        return propNode;
    }

    public XmlNode CreateSlotListNode(string objectName, XmlNode objectNode)
    {
        // remove old node
        XmlNode  xNode = objectNode.SelectSingleNode("SlotList");
        if ( xNode != null )
            objectNode.RemoveChild(xNode);

        ObjectTableData objectData = getObjectTableData(objectName);
        if ( objectData == null )
            return null;

        // get template slotlist node
        // sXPath := 'descendant::SlotList'
        XmlNode slotListNode = objectData.XmlTemplateNode.SelectSingleNode("descendant::SlotList");
        if ( slotListNode == null )
            return  null;

        // create slotlist node structure
        XmlNode  xNewSlotListNode = objectNode.OwnerDocument.CreateElement("SlotList");

        // get all category slot
        // sXPath := 'Category'
        foreach ( XmlNode xCategoryNode in slotListNode.SelectNodes("Category") )
        {
            // get category name
            string  categoryName = GetNameAttribute(xCategoryNode);
            if ( categoryName == null )
                continue;

            // add category name to node
            XmlElement  xNode2 = objectNode.OwnerDocument.CreateElement("Category");
            xNode2.SetAttribute("name", categoryName);
            xNewSlotListNode.AppendChild(xNode2);

            // get all slot in this category
            // sXPath := 'Slot'
            foreach ( object xSlotNode in xCategoryNode.SelectNodes("Slot") )
            {
                // get slot name
                string  slotName = GetNameAttribute( (XmlNode)xSlotNode);
                if ( slotName == null )
                    continue;

                // add slot node
                // category.name
                string  slotFullName = categoryName + "." + slotName;

                CreateSlotNode(objectName, xNode2, slotFullName);
            }
        }

        // output node
        objectNode.AppendChild(xNewSlotListNode);

        return  xNewSlotListNode;
    }

    public XmlNode CreateSlotNode(string objectName, XmlNode slotCategoryNode, string slotName)
    {
        string[] names = slotName.Split('.');

        // check if already exist
        // sXPath := 'Slot[@name='<slotName>']'
        string  sXPath = string.Format("Slot[@name='{0}']", names[1]);
        XmlNode xNode = slotCategoryNode.SelectSingleNode(sXPath);
        if ( xNode != null )
            slotCategoryNode.RemoveChild(xNode);

        // create slot node
        XmlElement  xSlotNode = slotCategoryNode.OwnerDocument.CreateElement("Slot");
        xSlotNode.SetAttribute("name", names[1]);
        if ( names[0] == "onboardslots" || names[0] == "slots" )
        {
            if ( names[1] != "expansion" )
                xSlotNode.SetAttribute("baseaddress", "0");
        }
        if ( (names[0] == "onboardio" || names[0] == "onboardslots" || names[0] == "slots") && names[1] != "expansion" ||
             names[0] == "onboardcomms" && names[1].StartsWith("socket") )
        {
            xSlotNode.SetAttribute("ioslotindex", "0");
        }

        ObjectTableData templateObjectData = getObjectTableData(objectName);
        if ( templateObjectData == null )
        {
            Trace.WriteLineIf(LanverexObjectManager.ObjectManagerSwitch.TraceError, string.Format("Error: Object '{0}' not defined in ObjectTable.", objectName));
            return null;
        }

        // slot template
        // sXPath := 'SlotList/Category[@name='<category name>']/Slot[@name='<name>']'
        sXPath = string.Format("SlotList/Category[@name='{0}']/Slot[@name='{1}']", names[0], names[1]);
        XmlNode xSlotTemplateNode = templateObjectData.XmlTemplateNode.SelectSingleNode(sXPath);
        if ( xSlotTemplateNode == null )
        {
            return null;
        }

        // visible attribute

        // sXPath := '@visible'
        if ( ((XmlElement)xSlotTemplateNode).HasAttribute("visible") && xSlotTemplateNode.Attributes["visible"].InnerText == "false" )
        {
            xSlotNode.SetAttribute("visible", "false");
        }
        else
        {
            xSlotNode.SetAttribute("visible", "true");
        }

        // create default object value

        string  sDefaultObjectName = null;
        // sXPath := 'Default'
        XmlNode xDefaultNode = xSlotTemplateNode.SelectSingleNode("Default");
        if ( xDefaultNode != null )
            sDefaultObjectName = xDefaultNode.InnerText.Trim();

        // default object node is specified?
        if ( sDefaultObjectName != null && sDefaultObjectName.Length != 0 )
        {
            if ( sDefaultObjectName.Split('.').Length != 3 )
            {
                Trace.WriteLineIf(LanverexObjectManager.ObjectManagerSwitch.TraceError, string.Format("Error: Invalid default object name '{0}'.", sDefaultObjectName));
                sDefaultObjectName = null;
            }
        }

        bool  bInsertDefaultObject = sDefaultObjectName != null && sDefaultObjectName.Length != 0;

        XmlElement  xObjectNode = slotCategoryNode.OwnerDocument.CreateElement("Object");
        xObjectNode.SetAttribute("name", bInsertDefaultObject ? sDefaultObjectName:"");
        xSlotNode.AppendChild(xObjectNode);

        if ( bInsertDefaultObject )
        {
            CreatePropertyListNode(sDefaultObjectName, xObjectNode);
            if ( HasLabel(sDefaultObjectName) )
            {
                XmlNode xLabelNode = xObjectNode.OwnerDocument.CreateElement("Label");
                xObjectNode.AppendChild(xLabelNode);
                CreateLabelPropertyListNode(sDefaultObjectName, xObjectNode);
            }
            if ( slotName != "this.this" )
            {
                CreateSlotListNode(sDefaultObjectName, xObjectNode);
            }
        }
        
        // output node
        slotCategoryNode.AppendChild(xSlotNode);

        return  xSlotNode;
    }

    public void SetObjectInSlotNode(XmlNode slotNode, string sObjectName)
    {
        XmlNode  xObjectNode = slotNode.SelectSingleNode("Object");
        xObjectNode.RemoveAll();
        ((XmlElement)xObjectNode).SetAttribute("name", sObjectName);

        // more then one slot per object?
        int  objectSlotCount = GetNumberOfSlots(sObjectName);
        if ( objectSlotCount > 1 )
        {
            XmlNode  thisSlotNode = slotNode;
            // insert 'reserved' place keeper for odd numbers of slots - skip the first but insert place reserved
            for ( int i = 1; i < objectSlotCount; i++ )
            {
                thisSlotNode = thisSlotNode.NextSibling;
                if ( thisSlotNode != null )
                {
                    XmlNode xObjectNode2 = thisSlotNode.SelectSingleNode("Object");
                    xObjectNode2.RemoveAll();
                    ((XmlElement)xObjectNode2).SetAttribute("name", "reserved");
                }
            }
        }

        CreatePropertyListNode(sObjectName, xObjectNode);

        // Check if there is a Label node
        if ( HasLabel(sObjectName) )
        {
            XmlNode xLabelNode = slotNode.OwnerDocument.CreateElement("Label");
            xObjectNode.AppendChild(xLabelNode);
            CreateLabelPropertyListNode(sObjectName, xObjectNode);
        }

        CreateSlotListNode(sObjectName, xObjectNode);
    }

    public bool HasLabel(string sObjectName)
    {
        ObjectTableData objectData = getObjectTableData(sObjectName);
        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: Object not found in ObjectTable ('{0}').", sObjectName));
            return false;
        }

        XmlNode xLabelNode = objectData.XmlTemplateNode.SelectSingleNode("Label");
        return xLabelNode != null;
    }

    public XmlNode CreateLabelPropertyListNode(string objectName, XmlNode objectNode)
    {
        // remove old node
        XmlNode  xNode = objectNode.SelectSingleNode("Label/PropertyList");
        if ( xNode != null )
            xNode.ParentNode.RemoveChild(xNode);

        // get template data
        if ( getLabelPropertyListNode(objectName) == null )
            return null;

        // crate default data property list
        XmlNode  propNode = objectNode.OwnerDocument.CreateElement("PropertyList");
        XmlNode  fullPropNode = MergePropertiesAndData(objectName, propNode, false);
        if ( fullPropNode == null )
        {
            Trace.WriteLineIf(LanverexObjectManager.ObjectManagerSwitch.TraceError, string.Format("Error: Create label default properties failed for '{0}'.", objectName));
            return null;
        }

        propNode = SplitPropertiesAndData(objectNode.OwnerDocument, objectName, fullPropNode);
        objectNode.SelectSingleNode("Label").AppendChild(propNode);

        return propNode;
    }

    protected XmlNode getLabelPropertyListNode(string objectName)
    {
        ObjectTableData objectData = getObjectTableData(objectName);
        if ( objectData == null )
        {
            Trace.WriteLineIf(ObjectManagerSwitch.TraceInfo, string.Format("Info: Object not found in ObjectTable ('{0}').", objectName));
            return null;
        }

        XmlNode xLabelPropsNode = objectData.XmlTemplateNode.SelectSingleNode("Label/PropertyList");
        return xLabelPropsNode;
    }
}
}
