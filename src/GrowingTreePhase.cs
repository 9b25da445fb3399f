/*
 * Holds the block layout of one tree growth phase as a list of layers, each a jagged grid of WOOD
 * and LEAVES codes; the constructor picks the layers for phase numbers 1 to 11, with later phases
 * adding more wood and wider leaf layers.
 */
public class GrowingTreePhase {
	
	public const byte WOOD = 0;	
	public const byte LEAVES = 1;
    /// <summary>
    /// Indexed as diagram[layer][row][column]; stays null for any phase number outside 1 to 11.
    /// </summary>
    public byte[][][] diagram;
	
    public byte[][] OneLeave 	= new byte[][]{new byte[]{1}};
    /// <summary>
    /// new byte[1] holds a single 0, which is WOOD.
    /// </summary>
    public byte[][] OneWood 	= new byte[][]{new byte[1]};
	
    /// <summary>
    /// Rows of length 1, 3, 1 give a plus shape of leaves whose middle entry, the 0 in the middle
    /// row, is wood.
    /// </summary>
    public byte[][] OneCircle 	= new byte[][]{new byte[]{1},
												new byte[]{1,0,1},
												new byte[]{1}};
	
    /// <summary>
    /// Rows of length 1, 3, 5, 3, 1 form a diamond of leaves with the single wood entry in the
    /// middle of the third row.
    /// </summary>
    public byte[][] TwoCircles 	= new byte[][]{new byte[]{1},
												new byte[]{1,1,1},
												new byte[]{1,1,0,1,1},
												new byte[]{1,1,1},
												new byte[]{1}};
	
	public GrowingTreePhase(int phaseNumber) {
		switch (phaseNumber) {
			case 1:
				// Phase 1 is one leaf block only, with no wood.
				diagram = new byte[][][]{OneLeave};
			break;
			case 2:
				diagram = new byte[][][]{OneWood,
										OneCircle,
										OneLeave};
			break;
			case 3:
				diagram = new byte[][][]{OneWood,
										OneWood,
										OneCircle,
										OneLeave};
			break;
			case 4:
				diagram = new byte[][][]{OneWood,
										OneWood,
										OneCircle,
										OneCircle,
										OneLeave};
			break;
			case 5:
				diagram = new byte[][][]{OneWood,
										OneWood,
										TwoCircles,
										OneCircle,
										OneCircle,
										OneLeave};
			break;
			case 6:
				diagram = new byte[][][]{OneWood,
										OneWood,
										OneWood,
										TwoCircles,
										TwoCircles,
										OneCircle,
										OneCircle,
										OneLeave};
			break;
			case 7:
				diagram = new byte[][][]{OneWood,
										OneWood,
										OneWood,
										TwoCircles,
										TwoCircles,
										TwoCircles,
										OneCircle,
										OneCircle,
										OneLeave,
										OneLeave};
			break;
			case 8:
				diagram = new byte[][][]{OneWood,
										OneWood,
										OneWood,
										OneCircle,
										TwoCircles,
										TwoCircles,
										TwoCircles,
										OneCircle,
										OneCircle,
										OneLeave,
										OneLeave};
			break;
			case 9:
				diagram = new byte[][][]{OneWood,
										OneWood,
										OneWood,
										OneCircle,
										TwoCircles,
										TwoCircles,
										TwoCircles,
										OneCircle,
										OneCircle,
										OneCircle,
										OneLeave,
										OneLeave};
			break;
			case 10:
				diagram = new byte[][][]{OneWood,
										OneWood,
										OneWood,
										OneCircle,
										TwoCircles,
										TwoCircles,
										TwoCircles,
										TwoCircles,
										OneCircle,
										OneCircle,
										OneCircle,
										OneLeave,
										OneLeave};
			break;
			case 11:
				// Phase 11 has 14 layers: three wood, then circles widening to four TwoCircles and
				// narrowing back, topped by two single leaves.
				diagram = new byte[][][]{OneWood,
										OneWood,
										OneWood,
										OneCircle,
										TwoCircles,
										TwoCircles,
										TwoCircles,
										TwoCircles,
										OneCircle,
										OneCircle,
										OneCircle,
										OneCircle,
										OneLeave,
										OneLeave};
			break;
		}
	}
}
