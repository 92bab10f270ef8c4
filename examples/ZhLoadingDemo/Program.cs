using System;
using System.Drawing;
using System.Windows.Forms;
using PRIVELIA.UserControls;

namespace ZhLoadingDemo
{
    /// <summary>A form whose panel lies under the loading mask; the button hides and shows the mask.</summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var form = new Form { Text = "ZhLoading", ClientSize = new Size(360, 240) };
            var panel = new Panel { Bounds = new Rectangle(10, 10, 340, 180), BackColor = Color.LightYellow };
            panel.Controls.Add(new Label { Text = "Content under the mask", Location = new Point(20, 20), AutoSize = true });
            var mask = new ZhLoading { BindControl = panel, BackColor = Color.Gray, Alpha = 150 };
            mask.ShowMaskLayer();
            // Under Mono the mask is first drawn before the panel has painted; shown again, it lies over the panel.
            form.Shown += (sender, e) => { mask.HideMaskLayer(); Application.DoEvents(); mask.ShowMaskLayer(); };

            var button = new Button { Text = "Hide mask", Bounds = new Rectangle(10, 200, 120, 30) };
            button.Click += (sender, e) =>
            {
                if (mask.Visible)
                {
                    mask.HideMaskLayer();
                    button.Text = "Show mask";
                }
                else
                {
                    mask.ShowMaskLayer();
                    button.Text = "Hide mask";
                }
            };
            form.Controls.Add(panel);
            form.Controls.Add(button);
            Application.Run(form);
        }
    }
}
