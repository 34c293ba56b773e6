/*
 * Keeps the list holding a GarageVehicleViewCell from showing a selection highlight. Each time a
 * cell view is built, the parent ListView gets a transparent selector and a transparent cache
 * colour hint, and the cell from the base renderer is returned unchanged.
 */
using System;
using SmartTracker.Enums;
using SmartTracker.Exceptions;
using SmartTracker.Annotations;
using SmartTracker.ViewModels;
using SmartTracker.Views.Cells;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Views;
using SmartTracker.Droid.Extensions;
using SmartTracker.Models;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Opengl;
using Color = Android.Graphics.Color;
using AView = Android.Views.View;
using Android.OS;
using SmartTracker.Views.Controls;
using Android.Graphics.Drawables.Shapes;
using Image = Xamarin.Forms.Image;
using Android.Database;
using Android.Database.Sqlite;
using Xamarin.Forms.Internals;
using Path = System.IO.Path;
using Environment = System.Environment;

[assembly: ExportCell(typeof(GarageVehicleViewCell), typeof(SmartTracker.Droid.Renderers.GarageVehicleViewCellRenderer))]
namespace SmartTracker.Droid.Renderers
{
    public class GarageVehicleViewCellRenderer : ViewCellRenderer
    {
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            var cell = base.GetCellCore(item, convertView, parent, context);
            var listView = parent as Android.Widget.ListView;
            // Only a parent that is an Android ListView is changed; for any other parent the cell
            // is returned as built. The settings are reapplied for every cell, with the same
            // result each time.
            if (listView != null)
            {
                listView.SetSelector(Android.Resource.Color.Transparent);
                listView.CacheColorHint = Color.Transparent;
            }

            return cell;
        }
    }
}
