/*
 * Paints the panel's own background as a linear gradient between two colors, with a blue
 * horizontal line across it. The getter and setter pairs only store values and do not repaint;
 * painting reads them, and a resize triggers a full repaint so the gradient stretches to the new
 * size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

public sealed class GradientPanel : Panel
{
	private LinearGradientMode gradientMode;

	private IContainer components;

	private bool drawGradient = true;

	private Color startColor = Color.Black;

	private Color endColor = Color.Wheat;

	public GradientPanel()
	{
		InitializeComponent();
		// Double buffering, with all painting done in WM_PAINT, removes the separate erase pass,
		// so the gradient does not flicker when redrawn.
		SetStyle(ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, value: true);
	}

	public bool GetDrawGradient()
	{
		return drawGradient;
	}

	public void SetDrawGradient(bool value)
	{
		drawGradient = value;
	}

	public Color GetStartColor()
	{
		return startColor;
	}

	public void SetStartColor(Color value)
	{
		startColor = value;
	}

	public Color GetEndColor()
	{
		return endColor;
	}

	public void SetEndColor(Color value)
	{
		endColor = value;
	}

	public LinearGradientMode GetGradientMode()
	{
		return gradientMode;
	}

	public void SetGradientMode(LinearGradientMode value)
	{
		gradientMode = value;
	}

	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		if (drawGradient)
		{
			Refresh();
		}
	}

	protected override void OnPaintBackground(PaintEventArgs e)
	{
		base.OnPaintBackground(e);
		if (drawGradient && Width > 0 && Height > 0)
		{
			using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, Width, Height), startColor, endColor, gradientMode))
			{
				e.Graphics.FillRectangle(brush, 0, 0, Width, Height);
			}
			// The line sits at a fixed y of 197 pixels whatever the panel's height.
			int lineY = 197;
			e.Graphics.DrawLine(Pens.Blue, 0, lineY, Width, lineY);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new Container();
	}
}
