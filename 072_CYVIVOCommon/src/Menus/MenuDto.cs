/*
 * Carries one menu node's data: tree key, label, icon, sort order, view target and entity type. A
 * node counts as a leaf unless IsLeafNode is set to false.
 */
using System;
using System.ComponentModel.DataAnnotations;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Common.Menus
{
    public class MenuDto
    {
        public string TreeKey
        {
            get;
            set;
        }

        public string Label
        {
            get;
            set;
        }

        public bool IsLeafNode { get; set; } = true;

        public Type EntityType
        {
            get;
            set;
        }

        public string Icon { get; set; }

        public double Sort { get; set; }

        public ViewTarget Target { get; set; }
    }
}
