/*
 * Models a menu as a tree in which MenuFolder holds child nodes, while MenuNode and MenuJob are
 * leaves sharing a name, type, company and navigation id. Lookups walk the tree depth first by
 * NavId, each node's text search ignores case, and Cleanup clears entered job numbers through
 * nested folders.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using BrireZo.Mobile.Domain;

namespace MobileClocking.Domain
{
    public abstract class MenuNodeBase
    {
        public abstract bool Search(string text);

        public MenuNodeBase()
        {
            NavId = Guid.NewGuid();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one assigns no new NavId, so it keeps its
        /// default value until set.
        /// </summary>
        public MenuNodeBase(MenuItemType type)
        {
            Type = type;
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public MenuItemType Type { get; set; }
        public Guid CompanyId { get; set; }
        public Guid NavId { get; set; }

        /// <summary>
        /// True only for option lists, free-job-number starts and submenus; every other type gives
        /// false.
        /// </summary>
        public bool IsUserActionNode
        {
            get
            {
                return Type == MenuItemType.OptionList || Type == MenuItemType.StartJobFreeJobNumber || Type == MenuItemType.SubMenu;
            }
        }
    }

    public class MenuNode : MenuNodeBase
    {
        public MenuNode() : base() { }

        public MenuNode(MenuItemType type): base(type) { }

        public override bool Search(string text)
        {
            return Name.Contains(text, StringComparison.InvariantCultureIgnoreCase);
        }
    }

    public class MenuFolder : MenuNodeBase
    {

        public MenuFolder(MenuItemType type): base(type)
        {
			Children = new List<MenuNodeBase>();
        }


        public MenuFolder(): base()
        {
			Children = new List<MenuNodeBase>();
        }

		/// <summary>
		/// Walks nested folders and blanks JobNumber on each child typed StartJobFreeJobNumber; the
		/// cast expects such children to be MenuJob.
		/// </summary>
		public void Cleanup()
		{
			foreach (var child in Children)
			{
				if (child.Type == MenuItemType.StartJobFreeJobNumber)
				{
					(child as MenuJob).JobNumber = "";
				}
                else if (child is MenuFolder)
                {
                    (child as MenuFolder).Cleanup();
                }
			}
		}

        public List<MenuNodeBase> Children { get; set; }

        public Guid? RefId { get; set; }

        /// <summary>
        /// Searches depth first, in order: this folder matches on NavId or RefId, then each child
        /// on NavId, descending into subfolders; the first hit wins and null means none. For a root
        /// whose folder B holds C, searching C's NavId checks root, then B, then C.
        /// </summary>
        public MenuNodeBase GetNodeById(Guid id)
        {
            if (this.NavId == id || (RefId.HasValue && RefId.Value == id))
            {
                return this;
            }

            foreach (var child in Children)
            {
                if (child.NavId == id)
                {
					return child;
                }
                else if (child is MenuFolder)
                {
                    var node = (child as MenuFolder).GetNodeById(id);

                    if (node != null)
                    {
                        return node;
                    }
                }
            }

            return null;
        }

        public override bool Search(string text)
        {
            return Name.Contains(text, StringComparison.InvariantCultureIgnoreCase);
        }
    }

    public class MenuJob: MenuNodeBase
    {
		public MenuJob()
		{
		}

		/// <summary>
		/// Only this constructor sets ScanAndInput; the parameterless one leaves InputType at its
		/// default.
		/// </summary>
		public MenuJob(MenuItemType type): base(type)
		{
            InputType = MenuJobInputType.ScanAndInput;
		}

        public string Prefix { get; set; }
        public string JobNumber { get; set; }
        public string Regex { get; set; }
        public BrireZo.Mobile.Domain.PoiGroup PoiGroup { get; set; }
        public bool ValidatePoiCode { get; set; }
        public bool PoiRequired { get; set; }
        public MenuJobInputType InputType { get; set; }

        public override bool Search(string text)
        {
            return Name.Contains(text, StringComparison.InvariantCultureIgnoreCase) || (!string.IsNullOrEmpty(JobNumber) && JobNumber.Contains(text, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
