/*
 * Static geometry helpers that compute total bounds, cell size, aspect ratio and anchored
 * positions for grids of square cells or of hexagonal cells. Hexagonal cells are cos 30° as tall
 * as they are wide, their columns step three quarters of a cell width, and odd columns are shifted
 * half a cell in y.
 */
using UnityEngine;

public class CharLayoutUtil {
	public static float COS_30 = 0.8660254f;

	//--------------------------------------------------------------
	public static float CalcHoneycombAspectRatio(Vector2 mapSize, Vector2 spacingRatio = new Vector2()) {
		// Gives the ratio in units of cell width, with spacing given as a fraction of a cell.
		// Example: a 3×2 map with no spacing gives a width of 3×0.75+0.25=2.5, a height of
		// 2×0.866+0.433≈2.165, and a ratio of about 1.155.
		return (mapSize.x * 0.75f + 0.25f + spacingRatio.x * (mapSize.x - 1)) / (mapSize.y * COS_30 + (COS_30 + spacingRatio.y) / 2 + spacingRatio.y * (mapSize.y - 1));
	}

	//--------------------------------------------------------------
	public static Vector2 CalcSquareLayoutBounds(
		Vector2 mapSize, Vector2 cellSize, Vector2 spacing = new Vector2()) 
	{
		// N cells need N gaps minus one. Example: 4 cells of width 50 with spacing 10 give
		// 4×60−10=230.
		float targetWidth = mapSize.x * (cellSize.x + spacing.x) - spacing.x;
		float targetHeight = mapSize.y * (cellSize.y + spacing.y) - spacing.y;

		return new Vector2(targetWidth, targetHeight);
	}
	public static Vector2 CalcHoneycombLayoutBounds(
		Vector2 mapSize, Vector2 cellSize, Vector2 spacing = new Vector2()) 
	{
		// Horizontal spacing is divided by cos 30° here, and in LayoutHoneycomb and in the width
		// branch of CalcHeneycombCellSize. All three must stay consistent.
		spacing.x = spacing.x / COS_30;

		float targetWidth = mapSize.x * (cellSize.x * 0.75f + spacing.x) - spacing.x + 0.25f * cellSize.x;
		// Adds half a row so that the shifted odd columns fit.
		float targetHeight = mapSize.y * (cellSize.y + spacing.y) - spacing.y + (cellSize.y + spacing.y) / 2;

		return new Vector2(targetWidth, targetHeight);
	}

	//--------------------------------------------------------------
	public static Vector2 CalcQuareCellSize(int refAxis,
		Vector2 mapSize, Vector2 bounds, Vector2 spacing = new Vector2()) 
	{
		Vector2 cellSize = Vector2.zero;
		// A refAxis of 2 fits the cells to bounds.y, and any other value fits them to bounds.x.
		// Example: a width of 230, 4 columns and spacing 10 give (230+10)/4−10=50.
		if (refAxis == 2) {
			cellSize.x = (bounds.y + spacing.x) / mapSize.x - spacing.x;
			cellSize.y = (bounds.y + spacing.y) / mapSize.y - spacing.y;
		} else {
			cellSize.x = (bounds.x + spacing.x) / mapSize.x - spacing.x;
			cellSize.y = (bounds.x + spacing.y) / mapSize.y - spacing.y;
		}
		return cellSize;
	}
	public static Vector2 CalcHeneycombCellSize(int refAxis,
		Vector2 mapSize, Vector2 bounds, Vector2 spacing = new Vector2()) 
	{
		Vector2 cellSize = Vector2.zero;
		if (refAxis == 2) {
			// Fitting to height: the map height plus half a row must fill the bound, and the width
			// follows as height / cos 30°.
			cellSize.y = (bounds.y + spacing.y) / (mapSize.y + 0.5f) - spacing.y;
			cellSize.x = cellSize.y / COS_30;
		} else {	// x
			float spacingX = spacing.x / COS_30;
			cellSize.x = (bounds.x - spacingX * (mapSize.x - 1)) / (mapSize.x * 0.75f + 0.25f);
			cellSize.y = cellSize.x * COS_30;
		}
		
		return cellSize;
	}

	//--------------------------------------------------------------
	public static void LayoutSquare(
		RectTransform container, RectTransform[] transforms, int colcount, Vector2 cellSize, 
		Vector2 spacing = new Vector2(), Vector2 offset = new Vector2())
	{
		Rect rect = container.rect;
		// The row count rounds up, so a partly filled last row still counts. colcount must be
		// positive.
		int rowCount = Mathf.CeilToInt(transforms.Length / (float) colcount);
		
		// Aligin Topleft
		Vector2 totalBounds = CalcSquareLayoutBounds(new Vector2(colcount, rowCount), cellSize, spacing);
		// The grid is centred on the anchor point: the first cell sits half the total size minus
		// half a cell away from zero.
		Vector2 startPos = new Vector2(-(totalBounds.x - cellSize.x) / 2, -(totalBounds.y - cellSize.y) / 2);
		// Offset
		startPos += offset;

		for (int i = 0; i < transforms.Length; i++) {
			Vector2 pos = new Vector2(
				(i % colcount) * (cellSize.x + spacing.x) + startPos.x, 
				(i / colcount) * (cellSize.y + spacing.y) + startPos.y
			);
			transforms[i].anchoredPosition = pos;
		}
	}
	public static void LayoutHoneycomb(
		RectTransform container, RectTransform[] transforms, int colcount, Vector2 cellSize, 
		Vector2 spacing = new Vector2(), Vector2 offset = new Vector2()) 
	{
		Rect rect = container.rect;
		int rowCount = Mathf.CeilToInt(transforms.Length / (float) colcount);
		
		// Aligin Topleft
		Vector2 totalBounds = CalcHoneycombLayoutBounds(new Vector2(colcount, rowCount), cellSize, spacing);
		Vector2 startPos = new Vector2(-(totalBounds.x - cellSize.x) / 2, -(totalBounds.y - cellSize.y) / 2);
		// Offset
		startPos += offset;
		
		spacing.x = spacing.x / COS_30;
		for (int i = 0; i < transforms.Length; i++) {
			Vector2 pos = new Vector2(
				(i % colcount) * (cellSize.x * 0.75f + spacing.x) + startPos.x, 
				(i / colcount) * (cellSize.y + spacing.y) + startPos.y
			);
			// Odd columns are moved by half a row step.
			if (i % colcount % 2 == 1) {	// odd col
				pos.y += (cellSize.y + spacing.y) / 2;
			}
			transforms[i].anchoredPosition = pos;
		}
	}
}
