using System;
using System.Collections;
using System.Xml;

using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace WIManager
{
    /// <summary>
    /// WITemplate is a virtual copy of a Work Item.
    /// Templates are defined within the WINetwork.xml configuration file.
    /// When an item is transitionned to a new state, this represents a handoff defined by a root item type, and in some case
    /// a set of children items to be created.
    /// So when you see the word "template" in this code, this is this basically, a virtual definition of an item to be created in Live
    /// based on the virtual template (many copies can be made from one template)
    /// The template (virtual item) basically has the same XML definition as any work item in TFS,
    /// plus a Project Name in which it should be created: (<WorkItem project="…">
    /// </summary>
    public class WITemplate
    {
        protected   string      _Name;
        protected   string      _Comments;
        protected   XmlElement  _Description;
        protected   string      _Projects;

        public string Name     { get {return _Name;} }
        public string Comments { get {return _Comments;} }

        // Returns the <WorkItem type=…> element
        // where all necessary "intelligence" providing desciption of Work Item item to be created can be found
        public XmlElement Description  { get {return _Description;} }

        public WITemplate(string name, string comments, string projects, XmlElement desc)
        {
            _Name = name;
            _Comments = comments;
            _Description = desc;
            // Wrapping the list in '$' lets IsForProject match whole names only. For "A$B" the
            // stored value is "$A$B$", which contains "$B$" but not "$AB$".
            _Projects = "$"+projects+"$";
        }

        public bool IsForProject(string project)
        {
            // An empty project list ("$$") matches every project.
            return _Projects=="$$" || _Projects.Contains("$"+project+"$");
        }

        /// <summary>
        /// True when the template's root WorkItem type matches the Name of any WorkItemType in the
        /// list. A missing root element or a list entry that is not a WorkItemType returns false.
        /// </summary>
        public bool IsRootOfType(ArrayList witlist)
        {
            try
            {
                XmlElement root = Description.SelectSingleNode(@"WorkItem") as XmlElement;
                string type = root.GetAttribute("type");
                foreach ( WorkItemType wit in witlist )
                    if ( wit.Name==type )
                        return true;

                return false;
            }
            catch ( Exception )
            {
                return false;
            }
        }


    }
}
