/*
 * Checks ZhLoading on a real form. Binding the mask to a panel is expected to add it to the panel
 * as a hidden child. ShowMaskLayer should make it visible and fill the panel's client area,
 * HideMaskLayer should hide it again, and Alpha should be clamped to the range 0 to 255.
 */
using System.Linq;
using System.Windows.Forms;
using PRIVELIA.UserControls;
using Xunit;

namespace PRIVELIA.Tests
{
    public class ZhLoadingTests
    {
        [Fact]
        public void Mask_CoversTheBoundControlWhileShown_AndKeepsAlphaInRange()
        {
            using (var form = new Form())
            {
                var panel = new Panel { Dock = DockStyle.Fill };
                panel.Controls.Add(new Label { Text = "content" });
                form.Controls.Add(panel);
                var mask = new ZhLoading { BindControl = panel };
                form.Show();

                Assert.Contains(mask, panel.Controls.Cast<Control>());
                Assert.False(mask.Visible);

                mask.ShowMaskLayer();
                Assert.True(mask.Visible);
                Assert.Equal(DockStyle.Fill, mask.Dock);
                Assert.Equal(panel.ClientSize, mask.Size);
                // Index 0 among the panel's controls is the front of the z-order, so the mask lies
                // over the label.
                Assert.Equal(0, panel.Controls.GetChildIndex(mask));

                mask.HideMaskLayer();
                Assert.False(mask.Visible);

                mask.Alpha = -10;
                Assert.Equal(0, mask.Alpha);
                mask.Alpha = 300;
                Assert.Equal(255, mask.Alpha);
            }
        }
    }
}
