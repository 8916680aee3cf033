using System;

namespace RENDALOR.Catalogs.Items.Attributes
{
    /// <summary>
    /// Marks a cell type as an item of the cell catalog.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class CatalogedCellAttribute : CatalogedAttribute
    {
        public CatalogedCellAttribute(string id, string description, string url = "", string illustration = "") : base(id, description, url, illustration)
        {
        }
    }

    /// <summary>
    /// Marks a controller type as an item of the controller catalog.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class CatalogedControllerAttribute : CatalogedAttribute
    {
        public CatalogedControllerAttribute(string id, string description, string url = "", string illustration = "") : base(id, description, url, illustration)
        {
        }
    }

    /// <summary>
    /// Marks a sensor mechanism type as an item of the mechanism catalog.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class CatalogedSensorAttribute : CatalogedAttribute
    {
        public CatalogedSensorAttribute(string id, string description, string url = "", string illustration = "") : base(id, description, url, illustration)
        {
        }
    }

    /// <summary>
    /// Marks a robot mechanism type as an item of the mechanism catalog.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class CatalogedRobotAttribute : CatalogedAttribute
    {
        public CatalogedRobotAttribute(string id, string description, string url = "", string illustration = "") : base(id, description, url, illustration)
        {
        }
    }

    /// <summary>
    /// Marks a positioner mechanism type as an item of the mechanism catalog.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class CatalogedPositionerAttribute : CatalogedAttribute
    {
        public CatalogedPositionerAttribute(string id, string description, string url = "", string illustration = "") : base(id, description, url, illustration)
        {
        }
    }

    /// <summary>
    /// Marks a part type as an item of the part catalog.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class CatalogedPartAttribute : CatalogedAttribute
    {
        public CatalogedPartAttribute(string id, string description, string url = "", string illustration = "") : base(id, description, url, illustration)
        {
        }
    }
}
