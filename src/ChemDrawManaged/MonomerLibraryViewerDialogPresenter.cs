/*
 * Holds the monomer manager's filtering, selection and editing rules as a pointer-sized unmanaged
 * struct whose single field is a GCHandle to a managed State. create allocates both and destroy
 * frees both; every other method reaches State through Of and is valid only between those two
 * calls. Setters that change what is visible call Notify, which filters the shared monomer list
 * and passes the view a pinned vector of the matches. Commands such as copy, move, create, edit
 * and deprecate check read-only rules before changing monomers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ChemDrawManaged
{
    /// <summary>
    /// The monomer manager's logic. It lives in unmanaged memory, as the dialog holds it by
    /// pointer, and keeps its managed state behind a GCHandle. Whenever what the list should show
    /// changes, it hands the visible monomers to the dialog's MonomerCollectionChangedHandler.
    /// </summary>
    internal unsafe struct MonomerLibraryViewerDialogPresenter
    {
        /// <summary>
        /// Copy is the zero value, so a new State starts in Copy mode.
        /// </summary>
        internal enum CopyMode
        {
            Copy,
            Move
        }

        internal sealed class Library
        {
            public string Name;
            public bool ReadOnly;
        }

        private sealed class State
        {
            public MonomerLibraryViewerDialog View;
            public List<Library> Libraries;
            public List<IntPtr> Monomers;
            /// <summary>
            /// Library and TargetLibrary index Libraries and both start at 0.
            /// </summary>
            public int Library;
            public int TargetLibrary;
            /// <summary>
            /// Until a polymer type is set, only monomers whose polymer type is empty are visible.
            /// </summary>
            public string PolymerType = "";
            public string FilterText = "";
            // Analog, type and version; an empty option matches every monomer.
            public string[] FilterOptions = { "", "", "" };
            public bool ShowDeprecated;
            /// <summary>
            /// Holds a cceMonomerTemplate pointer, or IntPtr.Zero when nothing is selected.
            /// </summary>
            public IntPtr Selected;
            public CopyMode Mode;
        }

        private IntPtr state;

        private static State Of(MonomerLibraryViewerDialogPresenter* presenter)
        {
            return (State)GCHandle.FromIntPtr(presenter->state).Target;
        }

        /// <summary>
        /// A presenter over the host's libraries and its monomers (cceMonomerTemplate pointers),
        /// which copies and new monomers are added to.
        /// </summary>
        public static MonomerLibraryViewerDialogPresenter* create(List<Library> libraries, List<IntPtr> monomers)
        {
            // Unmanaged memory is never moved by the garbage collector, so the dialog's pointer
            // stays valid until destroy.
            MonomerLibraryViewerDialogPresenter* presenter = (MonomerLibraryViewerDialogPresenter*)Marshal.AllocHGlobal(sizeof(MonomerLibraryViewerDialogPresenter));
            // A normal GCHandle keeps State alive even though only unmanaged memory refers to it.
            presenter->state = GCHandle.ToIntPtr(GCHandle.Alloc(new State { Libraries = libraries, Monomers = monomers }));
            return presenter;
        }

        public static void destroy(MonomerLibraryViewerDialogPresenter* presenter)
        {
            // The handle is freed while the struct holding it is still allocated; freeing the
            // memory first would leave nothing to read the handle from.
            GCHandle.FromIntPtr(presenter->state).Free();
            Marshal.FreeHGlobal((IntPtr)presenter);
        }

        public static string[] library_names(MonomerLibraryViewerDialogPresenter* presenter)
        {
            return Of(presenter).Libraries.ConvertAll(library => library.Name).ToArray();
        }

        public static void set_view(MonomerLibraryViewerDialogPresenter* presenter, MonomerLibraryViewerDialog view)
        {
            Of(presenter).View = view;
            // Setting the view notifies at once, so the dialog receives its first list as soon as
            // it attaches.
            Notify(presenter);
        }

        public static void set_library(MonomerLibraryViewerDialogPresenter* presenter, int index)
        {
            Of(presenter).Library = index;
            Notify(presenter);
        }

        public static void set_target_library(MonomerLibraryViewerDialogPresenter* presenter, int index)
        {
            // There is no Notify here, because the target library does not change which monomers
            // are visible.
            Of(presenter).TargetLibrary = index;
        }

        public static void set_polymer_type(MonomerLibraryViewerDialogPresenter* presenter, string polymerType)
        {
            Of(presenter).PolymerType = polymerType;
            Notify(presenter);
        }

        public static void set_filter_text(MonomerLibraryViewerDialogPresenter* presenter, string text)
        {
            Of(presenter).FilterText = text;
            Notify(presenter);
        }

        public static string[] filter_options(MonomerLibraryViewerDialogPresenter* presenter)
        {
            return (string[])Of(presenter).FilterOptions.Clone();
        }

        public static void set_filter_options(MonomerLibraryViewerDialogPresenter* presenter, string[] options)
        {
            // Stored without copying. It needs three entries, since IsVisible indexes 0 to 2.
            Of(presenter).FilterOptions = options;
            Notify(presenter);
        }

        public static void set_show_deprecated(MonomerLibraryViewerDialogPresenter* presenter, bool show)
        {
            Of(presenter).ShowDeprecated = show;
            Notify(presenter);
        }

        /// <summary>
        /// Clears the filter text and the filter options.
        /// </summary>
        public static void reset_filters(MonomerLibraryViewerDialogPresenter* presenter)
        {
            State s = Of(presenter);
            s.FilterText = "";
            s.FilterOptions = new[] { "", "", "" };
            Notify(presenter);
        }

        public static void select_monomer(MonomerLibraryViewerDialogPresenter* presenter, cceMonomerTemplate* monomer)
        {
            // Selecting does not notify, because the visible list is unchanged.
            Of(presenter).Selected = (IntPtr)monomer;
        }

        public static cceMonomerTemplate* selected_monomer(MonomerLibraryViewerDialogPresenter* presenter)
        {
            return (cceMonomerTemplate*)Of(presenter).Selected;
        }

        public static void set_copy_mode(MonomerLibraryViewerDialogPresenter* presenter, CopyMode mode)
        {
            Of(presenter).Mode = mode;
        }

        public static bool is_read_only(MonomerLibraryViewerDialogPresenter* presenter)
        {
            State s = Of(presenter);
            // Throws if Library is outside the library list, for example -1.
            return s.Libraries[s.Library].ReadOnly;
        }

        /// <summary>
        /// A copy needs a monomer and another library that can be written; a move also takes the
        /// monomer out of its own library, so that one must be writable too.
        /// </summary>
        public static bool can_copy_or_move(MonomerLibraryViewerDialogPresenter* presenter)
        {
            State s = Of(presenter);
            // Example with library A writable and B read-only: source A to target B is false.
            // Source B to target A is true for Copy but false for Move.
            return s.Selected != IntPtr.Zero && s.TargetLibrary != s.Library && !s.Libraries[s.TargetLibrary].ReadOnly
                && (s.Mode == CopyMode.Copy || !s.Libraries[s.Library].ReadOnly);
        }

        public static void copy_or_move_monomer(MonomerLibraryViewerDialogPresenter* presenter)
        {
            State s = Of(presenter);
            if (!can_copy_or_move(presenter))
            {
                return;
            }
            cceMonomerTemplate* monomer = (cceMonomerTemplate*)s.Selected;
            if (s.Mode == CopyMode.Copy)
            {
                cceMonomerTemplate* copy = cceMonomerTemplate.Create();
                *copy = *monomer;
                monomer = copy;
                s.Monomers.Add((IntPtr)copy);
            }
            // For a move the original itself is relabelled. It then leaves the shown library, so
            // Notify drops the selection.
            monomer->Library = s.Libraries[s.TargetLibrary].Name;
            Notify(presenter);
        }

        public static void toggle_deprecation_status_of_monomers(MonomerLibraryViewerDialogPresenter* presenter)
        {
            State s = Of(presenter);
            if (s.Selected != IntPtr.Zero && !is_read_only(presenter))
            {
                ((cceMonomerTemplate*)s.Selected)->Deprecated = !((cceMonomerTemplate*)s.Selected)->Deprecated;
                Notify(presenter);
            }
        }

        /// <summary>
        /// Opens the host's monomer editor on a new monomer of the shown library and polymer
        /// type, and adds it when the user accepts it.
        /// </summary>
        public static void create_monomer(MonomerLibraryViewerDialogPresenter* presenter)
        {
            State s = Of(presenter);
            if (is_read_only(presenter))
            {
                return;
            }
            cceMonomerTemplate* monomer = cceMonomerTemplate.Create();
            monomer->Library = s.Libraries[s.Library].Name;
            monomer->PolymerType = s.PolymerType;
            monomer->Version = 1;
            if (!MonomerEditor.Edit(monomer, s.View))
            {
                // A cancelled monomer is destroyed, so only accepted ones enter the shared list.
                cceMonomerTemplate.Destroy(monomer);
                return;
            }
            s.Monomers.Add((IntPtr)monomer);
            // The new monomer stays selected only if the current filters let Notify find it
            // visible.
            s.Selected = (IntPtr)monomer;
            Notify(presenter);
        }

        public static void edit_monomer(MonomerLibraryViewerDialogPresenter* presenter)
        {
            State s = Of(presenter);
            // The editor opens only when there is a selection and the library is writable. The
            // list is refreshed only when the editor reports a change.
            if (s.Selected != IntPtr.Zero && !is_read_only(presenter) && MonomerEditor.Edit((cceMonomerTemplate*)s.Selected, s.View))
            {
                Notify(presenter);
            }
        }

        private static bool IsVisible(State s, cceMonomerTemplate* monomer)
        {
            // Version is compared as decimal text. An option of " 2 " trims to "2" and matches
            // version 2, but "02" does not.
            string[] options = { monomer->Analog, monomer->Type, monomer->Version.ToString() };
            for (int i = 0; i < options.Length; i++)
            {
                if (s.FilterOptions[i].Trim().Length > 0 && !string.Equals(s.FilterOptions[i].Trim(), options[i], StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            // An empty filter text matches every monomer, because IndexOf of an empty string
            // returns 0.
            return monomer->Library == s.Libraries[s.Library].Name
                && monomer->PolymerType == s.PolymerType
                && (s.ShowDeprecated || !monomer->Deprecated)
                && (monomer->Symbol.IndexOf(s.FilterText, StringComparison.OrdinalIgnoreCase) >= 0
                    || monomer->Name.IndexOf(s.FilterText, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Hands the visible monomers to the view; a selection that is no longer visible is
        /// dropped.
        /// </summary>
        private static void Notify(MonomerLibraryViewerDialogPresenter* presenter)
        {
            State s = Of(presenter);
            // Until set_view, notifications do nothing.
            if (s.View == null)
            {
                return;
            }
            IntPtr[] visible = s.Monomers.FindAll(monomer => IsVisible(s, (cceMonomerTemplate*)monomer)).ToArray();
            // A selection that is absent from the visible array, including IntPtr.Zero, is reset
            // to zero.
            if (Array.IndexOf(visible, s.Selected) < 0)
            {
                s.Selected = IntPtr.Zero;
            }
            // The array is pinned only for this block. The view must not keep the vector or its
            // pointers after the handler returns.
            fixed (IntPtr* begin = visible)
            {
                NativeInterop.MonomerTemplateVector vector;
                vector.Begin = (cceMonomerTemplate**)begin;
                vector.End = (cceMonomerTemplate**)begin + visible.Length;
                s.View.MonomerCollectionChangedHandler(&vector);
            }
        }
    }
}
