using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace ZALTETRA.Information
{
    /// <summary>
    /// Класс обработки информации об элементах в категорий Информация.
    /// Каждая машина наследует этот класс.
    /// </summary>
    class Info: IDisposable
    {
        /// <summary>
        /// Инициализация класса и хранилищ
        /// </summary>
        public Info()
		{
            // Keys are handed out by AddInfoItem as 0, 1, 2, … in insertion order, so a key is
            // also the InfoID used by GetInfoItem and GetInformation. The 10 is only an initial
            // capacity.
            ConfigItemList = new Dictionary<int, InfoItem>(10);
		}
		# region PRIVATE
		private void OnDelete()
        {            
            // This walks keys 0..Count-1. That only works because keys are consecutive from zero
            // and no single item is ever removed.
            for (int i = 0; i < ConfigItemList.Count; ++i)
            {
                IDisposable idis = ConfigItemList[i] as IDisposable;
                if (idis != null)
                    idis.Dispose();
            }
            ConfigItemList.Clear();
            IDisposable id = ConfigItemList as IDisposable;
            if (id != null)
                id.Dispose();
        }
		#endregion
  

		# region PUBLIC        

        /// <summary>
        /// Метод добавления элемента
        /// </summary>
        /// <param name="item">Элемент информации</param>
        public void AddInfoItem(InfoItem item)
		{
            // The key is the count before adding: the first item gets InfoID 0, the third gets 2.
            // Removing one item would leave a gap that the index-based loops cannot handle.
            ConfigItemList.Add(ConfigItemList.Count, item);
		}        

        /// <summary>
        /// Метод получения общего количества элементов
        /// </summary>
        /// <param name="pCount">Количество элементов</param>
		public unsafe void GetInfoCount(int* pCount)
		{			
			*pCount = ConfigItemList.Count;
		}

        /// <summary>
        /// Событие, вызывает метод обработчик, который получает информацию из элементов класса InfoItem
        /// </summary>
        public InfoItem GetInfoItem(int InfoID)
        {
            // An InfoID that was never added throws KeyNotFoundException.
            return ConfigItemList[InfoID];
        }

        //чтение информации: обработчик раздела, иначе - элементы по InfoID
        public unsafe void GetInformation(SESSION Session, INFO_DESC* pInfo, uint Count, void* pProcessCallBack)
        {
            // A subscribed handler takes over the whole request, and the per-item reads below are
            // skipped.
            if (OnGetGetInformation != null)
            {
                raise_OnGetGetInformation(Session, pInfo, Count, pProcessCallBack);
                return;
            }
            // Count must not exceed the number of descriptors pInfo points to. Each descriptor's
            // InfoID must be a key that was added.
            for (uint i = 0; i < Count; i++)
                GetInfoItem(pInfo[i].InfoID).ReadInfoValue((char*)Session.Identifier, (char*)pInfo[i].Desc);
        }

        public event GetInformationEventHandler OnGetGetInformation;
       
        /// <summary>
        /// Запуск метода обработчика события
        /// </summary>
        /// <param name="value0"></param>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="value3"></param>
        protected unsafe void raise_OnGetGetInformation(SESSION value0, INFO_DESC* value1, uint value2, void* value3)
        {
            // Copying to a local keeps the handler from becoming null between the check and the
            // call.
            GetInformationEventHandler handler = OnGetGetInformation;
            if (handler != null)
                handler(value0, value1, value2, value3);
        }
		#endregion

        /// <summary>
        /// Хранит ссылки на обработчик всех присоединённых элементов Config и сохраняет их порядок
        /// </summary>
        private Dictionary<int, InfoItem> ConfigItemList;

        /// <summary>
        /// Items are released only on the disposing path.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
                OnDelete();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
