/*
 * Builds the fixed catalogue of readable data items and registers each item twice, in the flat
 * data_section list and under a node of data_tree. The constructor creates one reader object per
 * kind of data and adds three tree nodes first. It then asks the readers for configured DataItem
 * objects and attaches each under parent index 0, 1 or 2. Archives, current values and maxima go
 * under 0, the two load profiles under 1, and the quality, asymmetry and average-power items under
 * 2.
 */
using ZALTETRA;
using ZALTETRA.Data;

namespace v1
{
	internal partial class Data_v1
	{
		public DataSection data_section;

		public ZALTETRA.Section data_tree;

		private ReadDataQual readDataQual;

		private ReadDataCurrent readCurrData;

		private ReadDataPaver readPaverData;

		private ReadDataArhiv readDataArhiv;

		private ReadDataMax readDataMax;

		private ReadDataPrf readDataPrf;

		public Data_v1()
		{
			this.data_section = new DataSection();
			this.data_tree = new ZALTETRA.Section();
			this.readDataQual = new ReadDataQual();
			this.readCurrData = new ReadDataCurrent();
			this.readPaverData = new ReadDataPaver();
			this.readDataArhiv = new ReadDataArhiv();
			this.readDataMax = new ReadDataMax();
			this.readDataPrf = new ReadDataPrf();
			// Tree nodes are added before any item; the items below name their parent only by
			// index.
			this.data_tree.AddTreeItem(1310, true, -1, SectionType.DATA);
			this.data_tree.AddTreeItem(1311, true, -1, SectionType.DATA);
			this.data_tree.AddTreeItem(1312, true, -1, SectionType.DATA);
			DataItem dataItem = this.readDataQual.CreateItem(20);
			this.data_section.AddItem(dataItem);
			this.data_tree.AddItem(dataItem, 2);
			DataItem dataItem2 = this.readPaverData.CreateItem(21);
			this.data_section.AddItem(dataItem2);
			this.data_tree.AddItem(dataItem2, 2);
			DataItem dataItem3 = this.readCurrData.CreateItem(5, 1307);
			this.data_section.AddItem(dataItem3);
			this.data_tree.AddItem(dataItem3, 0);
			// The six archive items pair an id of 10..15 with a value type (4 or 5) and a period
			// type (3, 4 or 5). ReadDataArhiv.CreateItem picks the read handler from the id, so an
			// id outside 10..15 gets no handler.
			DataItem dataItem4 = this.readDataArhiv.CreateItem(10, 1301, 4, 3);
			this.data_section.AddItem(dataItem4);
			this.data_tree.AddItem(dataItem4, 0);
			DataItem dataItem5 = this.readDataArhiv.CreateItem(12, 1300, 4, 4);
			this.data_section.AddItem(dataItem5);
			this.data_tree.AddItem(dataItem5, 0);
			DataItem dataItem6 = this.readDataArhiv.CreateItem(14, 1304, 4, 5);
			this.data_section.AddItem(dataItem6);
			this.data_tree.AddItem(dataItem6, 0);
			DataItem dataItem7 = this.readDataArhiv.CreateItem(11, 1303, 5, 3);
			this.data_section.AddItem(dataItem7);
			this.data_tree.AddItem(dataItem7, 0);
			DataItem dataItem8 = this.readDataArhiv.CreateItem(13, 1302, 5, 4);
			this.data_section.AddItem(dataItem8);
			this.data_tree.AddItem(dataItem8, 0);
			DataItem dataItem9 = this.readDataArhiv.CreateItem(15, 1305, 5, 5);
			this.data_section.AddItem(dataItem9);
			this.data_tree.AddItem(dataItem9, 0);
			DataItem dataItem10 = this.readDataQual.CreateItemAsymmetryVola(51);
			this.data_section.AddItem(dataItem10);
			this.data_tree.AddItem(dataItem10, 2);
			DataItem dataItem11 = this.readDataPrf.CreateItem(25, 7910);
			this.data_section.AddItem(dataItem11);
			this.data_tree.AddItem(dataItem11, 1);
			DataItem dataItem12 = this.readDataPrf.CreateItemProfil25(26, 7920);
			this.data_section.AddItem(dataItem12);
			this.data_tree.AddItem(dataItem12, 1);
			DataItem dataItem13 = this.readDataMax.CreateItem(16, 1306);
			this.data_section.AddItem(dataItem13);
			this.data_tree.AddItem(dataItem13, 0);
		}

		/// <summary>
		/// Does the same two registrations as the constructor, section first and then tree.
		/// </summary>
		private void AddItem(DataItem item, int parentIndex)
		{
			this.data_section.AddItem(item);
			this.data_tree.AddItem(item, parentIndex);
		}
	}
}
