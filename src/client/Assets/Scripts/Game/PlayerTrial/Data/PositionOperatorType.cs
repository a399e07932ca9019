/*
 * Position comparison operators with explicit values from Equal 0 to Between 3.
 */
namespace BoardKings.PlayerTrial.Data {
	public enum PositionOperatorType {
		Equal = 0,
		LesserThanOrEqual = 1,
		GreaterThanOrEqual = 2,
		Between = 3
	}
}
