using System.Drawing;
using System.Windows.Forms;

internal sealed class BevelPanel : Control
{
    private BevelStyle bevelStyle;
	private BorderStyle borderStyle;
	private Color shadowColor = SystemColors.ButtonShadow;
	private Color highlightColor = SystemColors.ButtonHighlight;

	public BevelPanel()
	{
	}

	protected override void OnPaint(PaintEventArgs m)
	{
		base.OnPaint(m);
		switch (borderStyle)
		{
			case BorderStyle.Frame:
				using (Pen pen = new Pen(SystemColors.WindowFrame))
				{
					m.Graphics.DrawRectangle(pen, new Rectangle(0, 0, Width - 1, Height - 1));
				}
				break;
			case BorderStyle.Flat:
				ControlPaint.DrawBorder3D(m.Graphics, new Rectangle(1, 1, Width - 2, Height - 2), Border3DStyle.Flat);
				break;
			case BorderStyle.Top:
				using (Pen pen2 = new Pen(shadowColor))
				{
					m.Graphics.DrawLine(pen2, 0, 0, Width, 0);
				}
				using (Pen pen3 = new Pen(highlightColor))
				{
					m.Graphics.DrawLine(pen3, 0, 1, Width, 1);
				}
				break;
			case BorderStyle.Bottom:
				using (Pen pen4 = new Pen(shadowColor))
				{
					m.Graphics.DrawLine(pen4, 0, Height - 2, Width, Height - 2);
				}
				using (Pen pen5 = new Pen(highlightColor))
				{
					m.Graphics.DrawLine(pen5, 0, Height - 1, Width, Height - 1);
				}
				break;
			case BorderStyle.Left:
				using (Pen pen6 = new Pen(shadowColor))
				{
					m.Graphics.DrawLine(pen6, 0, 0, 0, Height);
				}
				using (Pen pen7 = new Pen(highlightColor))
				{
					m.Graphics.DrawLine(pen7, 1, 0, 1, Height);
				}
				break;
			case BorderStyle.Right:
				using (Pen pen8 = new Pen(shadowColor))
				{
					m.Graphics.DrawLine(pen8, Width - 2, 0, Width - 2, Height);
				}
				using (Pen pen9 = new Pen(highlightColor))
				{
					m.Graphics.DrawLine(pen9, Width - 1, 0, Width - 1, Height);
				}
				break;
			case BorderStyle.None:
				if (DesignMode)
				{
					ControlPaint.DrawBorder3D(m.Graphics, new Rectangle(0, 0, Width - 1, Height - 1), Border3DStyle.RaisedInner);
				}
				break;
		}
	}
}

internal enum BevelStyle
{
	Lowered = 0,
	Raised = 1
}

internal enum BorderStyle
{
	Frame = 0,
	Flat = 1,
	Top = 2,
	Bottom = 3,
	Left = 4,
	Right = 5,
	None = 6
}
