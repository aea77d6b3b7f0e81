/*
 * Holds a logo shape built once, when the type initializes, from path markup text.
 */
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

namespace Peldevio;

public static class Logo
{
    /// <summary>
    /// Turns path markup into a Geometry by binding the string to a throwaway Path's Data property,
    /// so the binding converts the text; only the resulting Data is kept.
    /// </summary>
    private static Geometry ParseGeometry(string data)
    {
        var result = new Path();
        result.SetBinding(Path.DataProperty, new Binding { Source = data });
        return result.Data;
    }

    /// <summary>
    /// Being static, this single Geometry instance is shared by every consumer.
    /// </summary>
    public static readonly Geometry Qubit200x200 = ParseGeometry("F1 M 102,31C 140.66,31 172,62.3401 172,101C 172,113.403 168.774,125.052 163.116,135.155C 165.558,138.47 167,142.567 167,147C 167,158.046 158.046,167 147,167C 142.41,167 138.18,165.453 134.805,162.853C 125.02,168.054 113.854,171 102,171C 63.34,171 32,139.66 32,101C 32,62.3401 63.34,31 102,31 Z M 102,41.145C 99.5971,41.145 97.2273,41.2866 94.8985,41.5619L 94.8985,160.438C 97.2273,160.713 99.5971,160.855 102,160.855C 111.525,160.855 120.53,158.63 128.524,154.672C 127.542,152.309 127,149.718 127,147C 127,135.954 135.954,127 147,127C 149.873,127 152.605,127.606 155.075,128.697C 159.406,120.415 161.855,110.994 161.855,101C 161.855,67.943 135.057,41.145 102,41.145 Z ");
}
