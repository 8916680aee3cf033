/*
 * Builds the default set of tags that a tag catalog starts with and returns them as one flat list.
 * Shared type and topic tags are added first. Provider tags and operation tags are then created,
 * each naming the tags it points to in its first constructor argument, and are appended in groups.
 * Any tag that others refer to, such as Machining and Tracking, is created before the tags that
 * name it.
 */
using System.Collections.Generic;

using RENDALOR.Catalogs.Items.Attributes.Tags;

namespace RENDALOR.Catalogs
{
    /// <summary>
    /// This class generates a list of tags that should be included by default in an instance of <see cref="TagCatalog"/>.
    /// </summary>
    internal static class TagLibrary
    {
        /// <summary>
        /// Creates an initial library of tags to include in a tag catalog.
        /// </summary>
        /// <returns>A <see cref="List{T}"/> containing <see cref="Tag"/> items.</returns>
        internal static List<Tag> Initialize()
        {
            // Every call builds a new list, and the provider and operation tags below are new
            // objects each time, so changes one caller makes to them do not reach another caller.
            List<Tag> tags = new List<Tag>();

            // Type tags go first, so the returned list always begins with these six entries in
            // this order.
            tags.AddRange(new List<Tag> { TypeTag.Controller, TypeTag.Mechanism, TypeTag.Part, TypeTag.Procedure, TypeTag.Sensor, TypeTag.Cell });
            // The provider and operation tags created below name Provider or Operation from this
            // group in their first argument.
            tags.AddRange(new List<Tag> { TopicTag.Provider, TopicTag.Operation, TopicTag.Positioner, TopicTag.Manipulator, TopicTag.Tool });

            // Each provider tag names TopicTag.Provider in its first argument and repeats one
            // label in the next two. It passes null where it has no alternative names and ends
            // with a web address.
            Tag ABB = new Tag(new Tag[] { TopicTag.Provider }, "ABB", "ABB", null, "http://new.abb.com/products/robotics");
            Tag Adept = new Tag(new Tag[] { TopicTag.Provider }, "Adept", "Adept", null, "http://www.adept.com");
            Tag Comau = new Tag(new Tag[] { TopicTag.Provider }, "Comau", "Comau", null, "http://www.comau.com");
            Tag DOBOT = new Tag(new Tag[] { TopicTag.Provider }, "DOBOT", "DOBOT", null, "https://www.dobot.cc/");
            Tag Doosan = new Tag(new Tag[] { TopicTag.Provider }, "Doosan", "Doosan", null, "https://www.doosanrobotics.com");
            Tag Epson = new Tag(new Tag[] { TopicTag.Provider }, "Epson", "Epson", null, "http://robots.epson.com");
            Tag FANUC = new Tag(new Tag[] { TopicTag.Provider }, "FANUC", "FANUC", null, "http://www.fanuc.com");
            // Unlike most providers, this tag and a few others pass an array of alternative names
            // in the fourth argument instead of null.
            Tag InovoRobotics = new Tag(new Tag[] { TopicTag.Provider }, "Inovo Robotics", "Inovo Robotics", new string[] { "Inovo Robotics", "Inovo" }, "https://inovorobotics.com/");
            Tag Mitsubishi = new Tag(new Tag[] { TopicTag.Provider }, "Mitsubishi", "Mitsubishi", null, "http://mitsubishirobotics.com");
            Tag Kawasaki = new Tag(new Tag[] { TopicTag.Provider }, "Kawasaki", "Kawasaki", null, "http://robotics.kawasaki.com");
            Tag LANDALIA = new Tag(new Tag[] { TopicTag.Provider }, "LANDALIA", "LANDALIA", null, "http://www.landalia.com");
            Tag Staubli = new Tag(new Tag[] { TopicTag.Provider }, "Stäubli", "Stäubli", new string[] { "Stäubli", "Staubli" }, "http://www.staubli.com");
            Tag UniversalRobots = new Tag(new Tag[] { TopicTag.Provider }, "Universal Robots", "Universal Robots", null, "http://www.universal-robots.com");
            Tag Yaskawa = new Tag(new Tag[] { TopicTag.Provider }, "Yaskawa", "Yaskawa", new string[] { "Motoman", "Yaskawa" }, "http://www.yaskawa-global.com");
            Tag UFactory = new Tag(new Tag[] { TopicTag.Provider }, "UFactory", "UFactory", new string[] { "UFactory", "UFactory" }, "https://www.ufactory.cc/");

            // The order here differs from the declaration order: Kawasaki and LANDALIA come before
            // Mitsubishi. This list fixes the order that callers see.
            tags.AddRange(new List<Tag> { ABB, Adept, Comau, DOBOT, Doosan, Epson, FANUC, InovoRobotics, Kawasaki, LANDALIA, Mitsubishi, Staubli, UniversalRobots, Yaskawa, UFactory });

            // This second group of provider tags is appended after the first group, so it follows
            // it in the list and comes before any operation tag.
            Tag ATI = new Tag(new Tag[] { TopicTag.Provider }, "ATI", "ATI", null, "http://www.ati-ia.com");

            Tag HSD = new Tag(new Tag[] { TopicTag.Provider }, "HSD", "HSD", null, "http://www.hsdusa.com");
            Tag Kress = new Tag(new Tag[] { TopicTag.Provider }, "Kress", "Kress", null, "http://www.kress-fraesmotoren.com");
            Tag Micron = new Tag(new Tag[] { TopicTag.Provider }, "Micron E.M.E", "Micron E.M.E", null, "http://micron-eme.com");
            Tag Schunk = new Tag(new Tag[] { TopicTag.Provider }, "Schunk", "Schunk", null, "http://schunk.com");

            Tag OptiTrack = new Tag(new Tag[] { TopicTag.Provider }, "OptiTrack", "OptiTrack", null, "https://optitrack.com/");

            tags.AddRange(new List<Tag> { ATI, HSD, Kress, Micron, Schunk, OptiTrack });

            // Machining is created first because the next seven tags list it beside
            // TopicTag.Operation, and a local must be assigned before it is used.
            Tag Machining = new Tag(new Tag[] { TopicTag.Operation }, "Machining", "Machining", null);
            Tag Sanding = new Tag(new Tag[] { TopicTag.Operation, Machining }, "Sanding", "Sanding", null);
            Tag Drilling = new Tag(new Tag[] { TopicTag.Operation, Machining }, "Drilling", "Drilling", null);
            Tag Grinding = new Tag(new Tag[] { TopicTag.Operation, Machining }, "Grinding", "Grinding", null);
            Tag Milling = new Tag(new Tag[] { TopicTag.Operation, Machining }, "Milling", "Milling", null);
            Tag Polishing = new Tag(new Tag[] { TopicTag.Operation, Machining }, "Polishing", "Polishing", null);
            Tag Cutting = new Tag(new Tag[] { TopicTag.Operation, Machining }, "Cutting", "Cutting", null);
            Tag Deburring = new Tag(new Tag[] { TopicTag.Operation, Machining }, "Deburring", "Deburring", null);

            Tag AdditiveManufacturing = new Tag(new Tag[] { TopicTag.Operation }, "3D printing", "3D printing", null);

            Tag Welding = new Tag(new Tag[] { TopicTag.Operation }, "Welding", "Welding", null);

            // Grasping passes three terms in the fourth argument, where most operation tags here
            // pass null.
            Tag Grasping = new Tag(new Tag[] { TopicTag.Operation }, "Grasping", "Grasping", new string[] { "pick", "place", "manipulate" });

            Tag Tracking = new Tag(new Tag[] { TopicTag.Operation }, "Tracking", "Tracking", null);
            // Motion Tracking lists Tracking in its first argument, so Tracking has to exist
            // first, the same pattern as the machining tags.
            Tag MotionTracking = new Tag(new Tag[] { TopicTag.Operation, Tracking }, "Motion Tracking", "Motion Tracking", new string[] { "marker", "motion", "tracking", "skeleton" });

            // AdditiveManufacturing, Machining and Tracking come first, then the machining tags in
            // alphabetical order, then Welding, Grasping and MotionTracking. Both Machining and
            // Tracking therefore precede the tags that list them.
            tags.AddRange(new List<Tag> {
                AdditiveManufacturing, Machining, Tracking, Cutting, Deburring, Drilling, Grinding, Milling, Polishing, Sanding,
                Welding,
                Grasping,
                MotionTracking
            });

            // The caller receives the list in append order: type tags, topic tags, both provider
            // groups, then operations.
            return tags;
        }
    }
}
