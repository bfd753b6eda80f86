/// <summary>
/// Describes one tower slot: its type, fixed at construction, and the column, row, sprite name and
/// speech text that ParseData reads from JSON. IsInPosition matches both coordinates exactly, which
/// lets the level builder find the entry for a given slot.
/// </summary>
public class JengaBrickData
{
	public enum BrickType
	{
		EMPTY,
		BAD,
		GOOD,
	}

	public string containName { get; private set; }
	public string containText { get; private set; }
	public int col { get; private set; }
	public int row { get; private set; }
	public JengaBrickData.BrickType brickType;

	public JengaBrickData(JengaBrickData.BrickType type)
	{
		brickType = type;
	}

	public void ParseData(LitJson.JsonData jsonData)
	{
		col = int.Parse(IGameData.TryParseNonAbsolutePathGameParameter(jsonData, "col", false));
		row = int.Parse(IGameData.TryParseNonAbsolutePathGameParameter(jsonData, "row", false));
		containName = IGameData.TryParseNonAbsolutePathGameParameter(jsonData, "conainName", false);
		containText = IGameData.TryParseNonAbsolutePathGameParameter(jsonData, "conainText", false);
	}

	public bool IsInPosition(int newCol, int newRow)
	{
		return (newCol == col && newRow == row);
	}
}
