// Stand-in for the Android platform: Android.Views.LayoutInflater of Mono.Android.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// Builds views from the app's layout files (layout/NAME.xml). An element names its view
    /// class: a platform widget by its simple name, a custom view by its full type name (case
    /// ignored, so Java-style names match); &lt;include&gt;, &lt;merge&gt; and
    /// &lt;fragment android:name="..."&gt; work as on Android. The platform's own layouts are
    /// built in.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly object _TypesLock = new object();
        private static readonly Dictionary<string, Type> _Types = new Dictionary<string, Type>();

        private LayoutInflater(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The context the inflated views get.
        /// </summary>
        internal Context Context { get; }

        /// <summary>
        /// An inflater for the context.
        /// </summary>
        public static LayoutInflater From(Context context)
        {
            // Builds a new inflater on each call, whereas Android returns the context's layout
            // inflater service.
            return new LayoutInflater(context);
        }

        /// <summary>
        /// Inflates the layout, attaching it to the root when there is one.
        /// </summary>
        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        /// <summary>
        /// Inflates the layout; with attachToRoot the new views are added to the root and the
        /// root is returned, otherwise the layout's root view is.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            if (IsBuiltInLayout(resource))
            {
                // Each of the four built-in layouts becomes a bare TextView with id text1 spanning
                // the width, without the platform layout's padding and text style.
                TextView text = new TextView(Context) { Id = Android.Resource.Id.Text1 };
                text.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                return Attach(text, root, attachToRoot);
            }
            XElement element = LoadLayout(resource);
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }
                InflateChildren(element, root);
                return root;
            }
            return Attach(CreateViewTree(element), root, attachToRoot);
        }

        private static View Attach(View view, ViewGroup root, bool attachToRoot)
        {
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private static bool IsBuiltInLayout(int resource)
        {
            return resource == Android.Resource.Layout.SimpleListItem1
                || resource == Android.Resource.Layout.SimpleSpinnerItem
                || resource == Android.Resource.Layout.SimpleSpinnerDropDownItem
                || resource == Android.Resource.Layout.SimpleDropDownItemLine;
        }

        private static XElement LoadLayout(int resource)
        {
            string type;
            string name;
            if (!ResourceTable.TryGetName(resource, out type, out name) || type != "layout")
            {
                throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " is not a layout");
            }
            string file = ResourceTable.FindFile("layout", name);
            if (file == null)
            {
                throw new Resources.NotFoundException("File res/layout/" + name + ".xml not found");
            }
            return XDocument.Load(file).Root;
        }

        /// <summary>
        /// Creates the element's view and, for a view group, its children.
        /// </summary>
        private View CreateViewTree(XElement element)
        {
            View view = CreateView(element);
            if (view is ViewGroup group)
            {
                InflateChildren(element, group);
            }
            return view;
        }

        private void InflateChildren(XElement element, ViewGroup parent)
        {
            foreach (XElement child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    // The tag is skipped here, whereas Android gives its parent the focus.
                    case "requestFocus":
                        break;
                    case "include":
                        Include(child, parent);
                        break;
                    case "fragment":
                        InflateFragment(child, parent);
                        break;
                    default:
                        parent.AddView(CreateViewTree(child));
                        break;
                }
            }
        }

        private void Include(XElement element, ViewGroup parent)
        {
            LayoutAttributes attributes = new LayoutAttributes(element);
            int layout = ResourceTable.GetIdFromReference(attributes.Get("layout"));
            XElement included = LoadLayout(layout);
            if (included.Name.LocalName == "merge")
            {
                InflateChildren(included, parent);
                return;
            }
            View view = CreateViewTree(included);
            // Only the include's id carries over to the included view; Android also applies the
            // include's visibility and, when given, its layout_width and layout_height.
            int id = attributes.GetId("id");
            if (id != 0)
            {
                view.Id = id;
            }
            parent.AddView(view);
        }

        private void InflateFragment(XElement element, ViewGroup parent)
        {
            Activity activity = Context as Activity;
            if (activity == null)
            {
                throw new InflateException("<fragment> needs an activity's inflater");
            }
            LayoutAttributes attributes = new LayoutAttributes(element);
            string className = attributes.Get("name") ?? attributes.Get("class");
            Type type = ResolveType(className);
            if (type == null || !typeof(Fragment).IsAssignableFrom(type))
            {
                throw new InflateException("Error inflating fragment class " + className);
            }
            View view = activity.FragmentManager.InflateFragment(type, attributes.GetId("id"), attributes.Get("tag"), parent);
            view.LayoutParameters = LayoutParamsOf(attributes);
            parent.AddView(view);
        }

        private View CreateView(XElement element)
        {
            LayoutAttributes attributes = new LayoutAttributes(element);
            string name = element.Name.LocalName == "view" ? attributes.Get("class") : element.Name.LocalName;
            Type type = ResolveType(name);
            if (type == null || !typeof(View).IsAssignableFrom(type))
            {
                throw new InflateException("Error inflating class " + name);
            }
            View view;
            try
            {
                ConstructorInfo withAttributes = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                if (withAttributes != null)
                {
                    view = (View)withAttributes.Invoke(new object[] { Context, attributes });
                }
                else
                {
                    // Falling back to a (Context) constructor and applying the attributes
                    // afterwards is this stub's own; Android requires the (Context, AttributeSet)
                    // constructor.
                    ConstructorInfo plain = type.GetConstructor(new[] { typeof(Context) });
                    if (plain == null)
                    {
                        throw new InflateException("Error inflating class " + name + ": no constructor (Context, IAttributeSet) or (Context)");
                    }
                    view = (View)plain.Invoke(new object[] { Context });
                    view.ApplyAttributes(attributes);
                }
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            view.LayoutParameters = LayoutParamsOf(attributes);
            return view;
        }

        private ViewGroup.LayoutParams LayoutParamsOf(LayoutAttributes attributes)
        {
            float density = Context.Resources.DisplayMetrics.Density;
            // Only width, height and the presence of layout_weight are kept, and a missing width
            // or height counts as wrap_content; Android has the parent build its own parameter
            // type with the weight, margins and gravity, and throws when either size is missing.
            return new ViewGroup.LayoutParams(attributes.GetLayoutSize("layout_width", density), attributes.GetLayoutSize("layout_height", density))
            {
                Weighted = attributes.Get("layout_weight") != null
            };
        }

        /// <summary>
        /// The type an element or fragment name stands for: a platform class by simple name, or
        /// a type of any loaded assembly by full name, the app's first, case ignored; null when
        /// none.
        /// </summary>
        private static Type ResolveType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            lock (_TypesLock)
            {
                Type type;
                if (_Types.TryGetValue(name, out type))
                {
                    return type;
                }
                Assembly platform = typeof(View).Assembly;
                if (name.IndexOf('.') < 0)
                {
                    type = platform.GetType("Android.Widget." + name) ?? platform.GetType("Android.Views." + name) ?? platform.GetType("Android.Webkit." + name);
                }
                else
                {
                    IEnumerable<Assembly> assemblies = new[] { ActivityThread.AppAssembly, platform }
                        .Concat(AppDomain.CurrentDomain.GetAssemblies())
                        .Where(a => a != null && !a.IsDynamic)
                        .Distinct();
                    foreach (Assembly assembly in assemblies)
                    {
                        type = assembly.GetType(name, false, true);
                        if (type != null)
                        {
                            break;
                        }
                    }
                }
                if (type != null)
                {
                    _Types[name] = type;
                }
                return type;
            }
        }
    }
}
