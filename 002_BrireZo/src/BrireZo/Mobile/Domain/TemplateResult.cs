/*
 * A template applied to a vehicle's locations, split into groups. Each group has a state name, a
 * Min to Max range and fill, border and highlight colors, and holds the locations in that group.
 * Both constructors create empty lists, so items can be added directly.
 */
using System.Collections.Generic;

namespace BrireZo.Mobile.Domain
{
    public class TemplateResult
    {
        public TemplateResult()
        {
            Groups = new List<TemplateGroup>();
        }

        public Vehicle Vehicle { get; set; }
        public List<TemplateGroup> Groups { get; set; }

        public string TemplateName { get; set; } 
    }

    public class TemplateGroup
    {
        public TemplateGroup()
        {
            Locations = new List<Location>();
        }

        public string StateName { get; set; }

        public float Min { get; set; }

        public float Max { get; set; }

        public string Color { get; set; }

        public string BorderColor { get; set; }

        public string HighlightBorderColor { get; set; }

        public List<Location> Locations { get; set; }
    }
}
