/*
 * Reads and writes skeleton bone records of fixed size, and while parsing a list it can put two
 * root bones in front of the bones from the file. The four public static flags are state shared
 * with DrawCall: set them before calling ParseMany. DrawCall.Parse checks the same flag pairs and
 * adds 2 to every bone-map index, so those indices still point at the same bones after the
 * insertion. The Target_CTRL/Bip01 pair is checked before the MoveAXIS/Bone_CameraTarget pair, so
 * it wins when all four flags are true. In the first pair, only the inserted root bones and the
 * recomputed FirstChild values differ from the file data; in the second, the first file bone's
 * axes and position are also replaced.
 */
using System;
using System.IO;
using System.Text;

namespace ELNODOR.Mesh
{
    public class Bone
    {
        /// <summary>
        /// Each flag only has an effect together with its partner: MoveAXIS with BoneCameraTarget,
        /// and Target_CTRL with Bip01. If only one flag of a pair is true, the pair counts as not
        /// set.
        /// </summary>
        public static bool bMissingMoveAXIS = false;
        public static bool bMissingBoneCameraTarget = false;
        public static bool bMissingTarget_CTRL = false;
        public static bool bMissingBip01 = false;

        //Add any missing root or armature bones
        static Bone MoveAxisBone;       //Goddess Female
        static Bone BoneCameraTarget;   //Goddess Female

        //Intended bone order
        //First two definitions
        public string[] TQ_FemalePC01_BoneNames = new string[] {
            "MoveAXIS",
            "Bone_CameraTarget",
            "Bone_Root",
            "Bone_Spine01",
            "Bone_Waist",
            "Bone_Spine02",
            "Bone_R_Femur",
            "Bone_L_Femur",
            "Bone_Boob",
            "Bone_L_Clavicle",
            "Bone_Neck01",
            "Bone_R_Clavicle",
            "Bone_R_Shin",
            "Bone_L_Shin",
            "Bone_L_Shoulder",
            "Bone_Head",
            "Bone_R_Shoulder",
            "Bone_R_Foot",
            "Bone_L_Foot",
            "Bone_L_ForeArm",
            "Bone_L_Hair01",
            "Bone_Pony01",
            "Bone_R_Hair01",
            "Bone_R_ForeArm",
            "Bone_R_Toe",
            "Bone_L_Toe",
            "Bone_L_Wrist",
            "Bone_L_Hair02",
            "Bone_Pony02",
            "Bone_R_Hair02",
            "Bone_R_Wrist",
            "Bone_L_Finger01",
            "Bone_L_FingerPoint01",
            "Bone_L_Thumb01",
            "Bone_L_Weapon",
            "Bone_Pony03",
            "Bone_R_Finger01",
            "Bone_R_FingerPoint01",
            "Bone_R_Thumb01",
            "Bone_R_Weapon"
        };

        //First two definitions
        public string[] TQ_FemalePCSkirt01_BoneNames = new string[] {
            "MoveAXIS",
            "Bone_CameraTarget",
            "Bone_Root",
            "Bone_Spine01",
            "Bone_Waist",
            "Bone_Spine02",
            "Bone_R_Femur",
            "Bone_L_Femur",
            "Bone_L_ThighPlate",
            "Bone_R_ThighPlate",
            "Bone_SkirtFront01",
            "Bone_SkirtBack01",
            "Bone_Boob",
            "Bone_L_Clavicle",
            "Bone_R_Clavicle",
            "Bone_Neck01",
            "Bone_R_Shin",
            "Bone_L_Shin",
            "Bone_SkirtFront02",
            "Bone_SkirtBack02",
            "Bone_L_Shoulder",
            "Bone_R_Shoulder",
            "Bone_Head",
            "Bone_R_Foot",
            "Bone_L_Foot",
            "Bone_SkirtFront03",
            "Bone_SkirtBack03",
            "Bone_L_ForeArm",
            "Bone_R_ForeArm",
            "Bone_L_Hair01",
            "Bone_Pony01",
            "Bone_R_Hair01",
            "Bone_R_Toe",
            "Bone_L_Toe",
            "Bone_L_Wrist",
            "Bone_R_Wrist",
            "Bone_L_Hair02",
            "Bone_Pony02",
            "Bone_R_Hair02",
            "Bone_L_Finger01",
            "Bone_L_FingerPoint01",
            "Bone_L_Thumb01",
            "Bone_L_Weapon",
            "Bone_R_Finger01",
            "Bone_R_FingerPoint01",
            "Bone_R_Thumb01",
            "Bone_R_Weapon",
            "Bone_Pony03"
        };

        //Last definition
        public string[] GD_BoneNames = new string[] {
            "Target_CTRL",
            "Bip01",
            "Bip01 Pelvis",
            "CoatTail_LT01",
            "CoatTail_RT",
            "CoatTail_C",
            "CoatTail_01",
            "Coat_Loin_1",
            "CoatTail_LT02",
            "CoatTail_LT",
            "Bip01 Spine",
            "CoatTail_LB01",
            "CoatTail_RB",
            "CoatTail_02",
            "Coat_Loin_2",
            "CoatTail_LB02",
            "CoatTail_LB",
            "Bip01 Spine1",
            "Bip01 L Thigh",
            "Bip01 R Thigh",
            "CoatTail_LB04",
            "CoatTail_RB1",
            "CoatTail_03",
            "Coat_Loin_3",
            "CoatTail_LB03",
            "CoatTail_LB05",
            "Bip01 Neck",
            "Bip01 L Calf",
            "Bip01 R Calf",
            "Bip01 Head",
            "Bip01 L Clavicle",
            "Bip01 R Clavicle",
            "Bip01 L Foot",
            "Bip01 R Foot",
            "Bip01 L UpperArm",
            "Bip01 R UpperArm",
            "Bip01 L Toe0",
            "Bip01 R Toe0",
            "Bip01 L Forearm",
            "Bip01 L ForeTwist",
            "Bone_Shoulder_L",
            "Bip01 R Forearm",
            "Bip01 R ForeTwist",
            "Bone_Shoulder_R",
            "Bip01 L Hand",
            "Bip01 R Hand",
            "Bip01 L Finger0",
            "Bip01 L Finger1",
            "Weapon_L_Parent_Fix",
            "Bip01 R Finger0",
            "Bip01 R Finger1",
            "Weapon_R_Parent_Fix",
            "Weapon_L_Parent",
            "Weapon_R_Parent",
            "Bip01 L Weapon",
            "Bip01 R Weapon"
        };

        /// <summary>
        /// 32 name bytes + 4 FirstChild + 4 ChildCount + 9 axis floats × 4 + 3 position floats × 4
        /// = 32 + 8 + 36 + 12 = 88 bytes per record.
        /// </summary>
        private const int BinaryLength = 88;

        /// <summary>
        /// The axes and position arrays are stored as given, not copied. So the in-place edits
        /// ParseMany makes through Axes and Position change the arrays created in Parse.
        /// </summary>
        public Bone(string name, int firstChild, int childCount, float[,] axes, float[] position)
        {
            Name = name;
            FirstChild = firstChild;
            ChildCount = childCount;
            Axes = axes;
            Position = position;
        }

        public string Name { get; set; }
        public int FirstChild { get; set; }
        public int ChildCount { get; set; }
        public float[,] Axes { get; set; }
        public float[] Position { get; set; }

        /// <summary>
        /// Parses a series of bones from a byte array.
        /// </summary>
        /// <param name="buffer">The byte array.</param>
        /// <param name="offset">The offset. Defaults to 0.</param>
        /// <returns>An array of bones.</returns>
        public static Bone[] ParseMany(byte[] buffer, int offset = 0)
        {
            // The stream covers the buffer from offset to its end. The layout is an Int32 count
            // followed by count records of 88 bytes, which is what ArrayExtensions.GetBytes writes
            // for Bone[].
            var memStream = new MemoryStream(buffer, offset, buffer.Length - offset);
            var reader = new BinaryReader(memStream);
            // A negative count throws OverflowException when the array is allocated. A count
            // larger than the data ends in EndOfStreamException inside Parse, because ReadBytes
            // returns a short record.
            var count = reader.ReadInt32();
            var bones = new Bone[count];

            //setup Bones array with required bones skipping required bones
            var arrbones = new Bone[count + 2];

            for (var i = 0; i < bones.Length; i++)
            {
                bones[i] = Bone.Parse(reader.ReadBytes(Bone.BinaryLength));
            }

            // Both flags must be true. This branch is tested before the MoveAXIS pair, so if all
            // four flags are set, only Target_CTRL and Bip01 are added.
            if (bMissingTarget_CTRL && bMissingBip01)
            {
                //add missing armature bones
                var tcName = "Target_CTRL";
                float[,] tcAxis = new float[3, 3]{
                    {1, 0,  0},
                    {0, 0, -1},
                    {0, 1,  0}
                };
                float[] tcPos = new float[] { 0, 0, 0 };

                var bipName = "Bip01";
                float[,] bipAxis = new float[3, 3]{
                    {1.370907E-06f,    -1,             0},
                    {1,                 1.370907E-06f,  0},
                    {0,                 0,              1}
                };
                float[] bipPos = new float[] { 0.002669799f, 0.01218688f, 1.364005f };

                // Target_CTRL claims two children starting at index 1: Bip01 and the first file
                // bone, now at index 2. Bip01 has ChildCount 0, and its FirstChild of 3 is the
                // starting point for the recount below.
                arrbones[0] = new Bone(tcName, 1, 2, tcAxis, tcPos);
                arrbones[1] = new Bone(bipName, 3, 0, bipAxis, bipPos);

                //put original bone list after armature bones
                Array.ConstrainedCopy(bones, 0, arrbones, 2, bones.Length);

                //recalculate bone firstchild property
                for (var i = 2; i < arrbones.Length; i++)
                {
                    // Child lists are assumed to follow each other in bone order, so each bone's
                    // first child comes right after the previous bone's children. For example,
                    // Bip01 (3 + 0) gives index 2 a FirstChild of 3; if that bone has 2 children,
                    // index 3 gets FirstChild 5. The FirstChild values read from the file are
                    // overwritten.
                    arrbones[i].FirstChild = (arrbones[i - 1].FirstChild + arrbones[i - 1].ChildCount);
                }
                // The result holds count + 2 bones, and the bones from the file are shifted by two
                // places.
                return arrbones;
            }
            else if (bMissingMoveAXIS && bMissingBoneCameraTarget)
            {
                //add missing root bones
                var bmatName = "MoveAXIS";
                float[,] bmatAxis = new float[3, 3]{
                    { 1,0,0 },
                    { 0,0,-1 },
                    { 0,1,0 }
                };
                float[] bmatPos = new float[] { 0, 0, 0 };

                var bctName = "Bone_CameraTarget";
                float[,] bctAxis = new float[3, 3]{
                    { -4.312248E-08f,0.01052582f,0.9999446f },
                    { 8.193428E-06f,-0.9999446f,0.01052582f },
                    { 1,8.193428E-06f,-4.312248E-08f }
                };
                float[] bctPos = new float[] { -8.329342E-09f, 0.01578873f, 1.499917f };



                // Same child layout as the Target_CTRL branch. After the copy, the bone now at
                // index 2 has all nine axis values and its three position values overwritten in
                // place with fixed numbers, so this branch needs at least one bone from the file.
                arrbones[0] = new Bone(bmatName, 1, 2, bmatAxis, bmatPos);
                arrbones[1] = new Bone(bctName, 3, 0, bctAxis, bctPos);

                //put original bone list after root bones
                Array.ConstrainedCopy(bones, 0, arrbones, 2, bones.Length);

                //adjust spine bone axis and postion
                arrbones[2].Axes[0, 0] = 2.503327E-08f;
                arrbones[2].Axes[0, 1] = 0.079745f;
                arrbones[2].Axes[0, 2] = -0.9968153f;
                arrbones[2].Axes[1, 0] = 8.334653E-07f;
                arrbones[2].Axes[1, 1] = 0.9968153f;
                arrbones[2].Axes[1, 2] = 0.079745f;
                arrbones[2].Axes[2, 0] = 1;
                arrbones[2].Axes[2, 1] = -8.328072E-07f;
                arrbones[2].Axes[2, 2] = -4.151115E-08f;
                arrbones[2].Position[0] = 2.432227E-11f;
                arrbones[2].Position[1] = -0.0005564921f;
                arrbones[2].Position[2] = 1.44919f;

                //recalculate bone firstchild property
                for (var i = 2; i < arrbones.Length; i++)
                {
                    // Same recount as above, starting from Bone_CameraTarget's FirstChild 3 and
                    // ChildCount 0.
                    arrbones[i].FirstChild = (arrbones[i - 1].FirstChild + arrbones[i - 1].ChildCount);
                }
                return arrbones;
            }

            // If neither flag pair is fully set, the parsed bones come back unchanged with their
            // stored FirstChild values, and arrbones is discarded.
            return bones;
        }

        /// <summary>
        /// Parses a bone from a byte array.
        /// </summary>
        /// <param name="buffer">The byte array.</param>
        /// <param name="offset">The offset. Defaults to 0.</param>
        /// <returns>A bone.</returns>
        public static Bone Parse(byte[] buffer, int offset = 0)
        {
            // Fields are read in file order and every number is little-endian. The buffer must
            // hold at least 88 bytes after offset, or a read throws EndOfStreamException.
            var memStream = new MemoryStream(buffer, offset, buffer.Length - offset);
            var reader = new BinaryReader(memStream);
            // The name takes a fixed 32 bytes. Trailing NULs are cut off, and bytes above 0x7F
            // decode to '?'.
            var name = Encoding.ASCII.GetString(reader.ReadBytes(32)).TrimEnd('\0');
            var firstChild = reader.ReadInt32();
            var childCount = reader.ReadInt32();
            // Axes are read row by row: the three floats of row 0 come first, then row 1, then row
            // 2.
            var axes = new float[3, 3];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    axes[i, j] = reader.ReadSingle();
                }
            }
            var position = new float[3];
            for (int i = 0; i < 3; i++)
            {
                position[i] = reader.ReadSingle();
            }

            return new Bone(name, firstChild, childCount, axes, position);
        }

        /// <summary>
        /// Retrieves the bytes for a bone.
        /// </summary>
        /// <returns>The bytes.</returns>
        public byte[] GetBytes()
        {
            var memStream = new MemoryStream();
            var writer = new BinaryWriter(memStream);
            // PadRight only lengthens the name, so a name longer than 32 characters stays long and
            // fails the check below. A non-ASCII character encodes to a single '?' byte.
            var nameBytes = Encoding.ASCII.GetBytes(Name.PadRight(32, '\0'));
            if (nameBytes.Length != 32)
            {
                throw new InvalidOperationException("A bone's name cannot be longer than 32 bytes!");
            }
            writer.Write(nameBytes);
            writer.Write(FirstChild);
            writer.Write(ChildCount);
            // Same row-by-row order as Parse. Axes must be at least 3×3 and Position must hold at
            // least three values, otherwise indexing throws. Output is 88 bytes, matching
            // BinaryLength.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    writer.Write(Axes[i, j]);
                }
            }
            for (int i = 0; i < 3; i++)
            {
                writer.Write(Position[i]);
            }

            return memStream.ToArray();
        }
    }
}
