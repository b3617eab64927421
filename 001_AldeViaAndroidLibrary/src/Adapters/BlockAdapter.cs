using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace AldeVia.AndroidLibrary.Adapters
{
    /// <summary>
    /// Grid of tiles: each cell is the cell layout with the tile's BlockContentId layout inside it,
    /// and tapping the cell calls the tile's OnClick. The grid's column count is set by the layout
    /// manager of the RecyclerView.
    /// </summary>
    public class BlockAdapter : RecyclerView.Adapter
    {
        private readonly List<IBlock> _blocks;
        private readonly int _cellLayout;

        public BlockAdapter(List<IBlock> blocks, int cellLayout, int columns)
        {
            _blocks = blocks;
            _cellLayout = cellLayout;
        }

        public override int ItemCount => _blocks.Count;

        /// <summary>
        /// The content layout is the view type, so a recycled cell already holds the right content.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return _blocks[position].BlockContentId;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.From(parent.Context);
            var cell = (ViewGroup)inflater.Inflate(_cellLayout, parent, false);
            inflater.Inflate(viewType, cell);

            var holder = new BlockViewHolder(cell);
            // The position is read at click time, so the tile stays right after rows move.
            cell.Click += (sender, e) => _blocks[holder.AdapterPosition].OnClick(sender, e);
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
        }

        private class BlockViewHolder : RecyclerView.ViewHolder
        {
            public BlockViewHolder(View itemView) : base(itemView)
            {
            }
        }
    }
}
