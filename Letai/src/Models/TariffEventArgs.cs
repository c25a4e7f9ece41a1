/*
 * An empty EventArgs subclass that carries no data beyond its type.
 */
using System;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Xamarin.Forms;

namespace Letai.Models
{
    public class TariffEventArgs : EventArgs
    {
    }
}
