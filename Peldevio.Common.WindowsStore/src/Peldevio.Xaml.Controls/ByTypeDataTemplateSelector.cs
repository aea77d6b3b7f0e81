/*
 * Picks a DataTemplate for an item by using the full name of the item's runtime type as a resource
 * key. The selector's own Resources are searched first, then the container's resources, then those
 * of each FrameworkElement parent going up the tree, and the first dictionary that holds the key
 * wins.
 */
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using System;
using System.Linq;

namespace Peldevio.Xaml.Controls
{
   public sealed class ByTypeDataTemplateSelector : DataTemplateSelector
   {
      public ResourceDictionary Resources { get; set; }

      /// <summary>
      /// A System.String item looks up the key "System.String". A hit is cast to DataTemplate, so
      /// any other value stored under that key throws; null means no dictionary had the key.
      /// </summary>
      static DataTemplate FindTemplate(IEnumerable<ResourceDictionary> resources, Type ty)
      {
         var key = ty.FullName;
         foreach(var res in resources)
         {
            object obj;
            if(res.TryGetValue(key, out obj))
               return (DataTemplate)obj;
         }
         return null;
      }

      /// <summary>
      /// Yields the dictionary itself before its merged dictionaries; only one level of merging is
      /// walked, so merges nested inside merged dictionaries are not searched.
      /// </summary>
      static IEnumerable<ResourceDictionary> EnumerateResources(ResourceDictionary resources)
      {
         if(resources != null)
         {
            yield return resources;
            if(resources.MergedDictionaries      != null)
            foreach(var merged in resources.MergedDictionaries)
               yield return merged;
         }
      }

      /// <summary>
      /// Recursion through Parent moves the search outward from the container and ends at the first
      /// parent that is not a FrameworkElement.
      /// </summary>
      static IEnumerable<ResourceDictionary> EnumerateResources(FrameworkElement fe)
      {
         if(fe == null)
            return Enumerable.Empty<ResourceDictionary>();

         return
            EnumerateResources(fe.Resources)
            .Concat(EnumerateResources(fe.Parent as FrameworkElement));
      }

      IEnumerable<ResourceDictionary> GetResources(DependencyObject container)
      {
         if(Resources != null)
            yield return Resources;
      }

      protected override DataTemplate SelectTemplateCore(Object item, DependencyObject container)
      {
         if(item == null) return null;

         // The sequence is lazy, so the tree walk stops at the first match; dictionaries with no
         // entries are skipped.
         var resources = EnumerateResources(Resources).Concat(EnumerateResources(container as FrameworkElement))
            .Where(res => res.Count != 0);
         return FindTemplate(resources, item.GetType());
      }
   }
}
